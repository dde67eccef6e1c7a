/*
 * Keeps at least one of 15 group toggles selected by locking the last selected one. Update counts
 * the selected toggles each frame and acts only when the count differs from the previous frame: a
 * count of exactly one locks that toggle, any other count unlocks all fifteen.
 */
using UnityEngine;
using UnityEngine.UI;

public class settingsOwnGroups : MonoBehaviour {

    public Toggle tglGroup1;
    public Toggle tglGroup2;
    public Toggle tglGroup3;
    public Toggle tglGroup4;
    public Toggle tglGroup5;
    public Toggle tglGroup6;
    public Toggle tglGroup7;
    public Toggle tglGroup8;
    public Toggle tglGroup9;
    public Toggle tglGroup10;
    public Toggle tglGroup11;
    public Toggle tglGroup12;
    public Toggle tglGroup13;
    public Toggle tglGroup14;
    public Toggle tglGroup15;

    /// <summary>
    /// Selected count seen on the previous frame; it starts at 0, so the first frame with any
    /// selection triggers a check.
    /// </summary>
    int iGroupCountPrev;

    /// <summary>
    /// Counts the toggles that are on, giving 0 to 15.
    /// </summary>
    int iCountSelectedGroups()
    {
        int iCount = 0;
        if (tglGroup1.isOn)
            iCount++;
        if (tglGroup2.isOn)
            iCount++;
        if (tglGroup3.isOn)
            iCount++;
        if (tglGroup4.isOn)
            iCount++;
        if (tglGroup5.isOn)
            iCount++;
        if (tglGroup6.isOn)
            iCount++;
        if (tglGroup7.isOn)
            iCount++;
        if (tglGroup8.isOn)
            iCount++;
        if (tglGroup9.isOn)
            iCount++;
        if (tglGroup10.isOn)
            iCount++;
        if (tglGroup11.isOn)
            iCount++;
        if (tglGroup12.isOn)
            iCount++;
        if (tglGroup13.isOn)
            iCount++;
        if (tglGroup14.isOn)
            iCount++;
        if (tglGroup15.isOn)
            iCount++;
        return iCount;
    }

    /// <summary>
    /// Locks every toggle that is on; it is called only when the count is one, so just the single
    /// selected toggle is locked.
    /// </summary>
    void DisableSelectedGroups()
    {
        if (tglGroup1.isOn)
            tglGroup1.interactable = false;
        if (tglGroup2.isOn)
            tglGroup2.interactable = false;
        if (tglGroup3.isOn)
            tglGroup3.interactable = false;
        if (tglGroup4.isOn)
            tglGroup4.interactable = false;
        if (tglGroup5.isOn)
            tglGroup5.interactable = false;
        if (tglGroup6.isOn)
            tglGroup6.interactable = false;
        if (tglGroup7.isOn)
            tglGroup7.interactable = false;
        if (tglGroup8.isOn)
            tglGroup8.interactable = false;
        if (tglGroup9.isOn)
            tglGroup9.interactable = false;
        if (tglGroup10.isOn)
            tglGroup10.interactable = false;
        if (tglGroup11.isOn)
            tglGroup11.interactable = false;
        if (tglGroup12.isOn)
            tglGroup12.interactable = false;
        if (tglGroup13.isOn)
            tglGroup13.interactable = false;
        if (tglGroup14.isOn)
            tglGroup14.interactable = false;
        if (tglGroup15.isOn)
            tglGroup15.interactable = false;
    }

    /// <summary>
    /// Unlocks all fifteen toggles, including those that are off.
    /// </summary>
    void EnableGroups()
    {
        tglGroup1.interactable = true;
        tglGroup2.interactable = true;
        tglGroup3.interactable = true;
        tglGroup4.interactable = true;
        tglGroup5.interactable = true;
        tglGroup6.interactable = true;
        tglGroup7.interactable = true;
        tglGroup8.interactable = true;
        tglGroup9.interactable = true;
        tglGroup10.interactable = true;
        tglGroup11.interactable = true;
        tglGroup12.interactable = true;
        tglGroup13.interactable = true;
        tglGroup14.interactable = true;
        tglGroup15.interactable = true;
    }

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        int iCount = iCountSelectedGroups();

        // For example, with two groups on, turning one off gives a count of 1 and locks the
        // remaining one; turning another on gives 2 and unlocks everything again.
        if (iCount != iGroupCountPrev)
        {
            if (1 == iCountSelectedGroups())
                DisableSelectedGroups();
            else
                EnableGroups();
        }

        // Saved every frame so the next frame acts only on a changed count.
        iGroupCountPrev = iCount;
	}
}
