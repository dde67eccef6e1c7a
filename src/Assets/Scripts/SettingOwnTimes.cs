/*
 * Keeps at least one of eight time toggles on. When exactly one is on, it is made non-interactable
 * so it can't be turned off. When the count changes to any other number, all eight become
 * interactable again. Update only acts on frames where the count differs from the previous frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingOwnTimes : MonoBehaviour {

    public Toggle tglOwnTime1;
    public Toggle tglOwnTime2;
    public Toggle tglOwnTime3;
    public Toggle tglOwnTime4;
    public Toggle tglOwnTime5;
    public Toggle tglOwnTime6;
    public Toggle tglOwnTime7;
    public Toggle tglOwnTime8;
    /// <summary>
    /// Count seen on the previous frame. Starting at 0 means a first frame with one toggle already
    /// on locks that toggle at once.
    /// </summary>
    int iTimeCountPrev = 0;

    private int iCountSelectedTimes()
    {
        int iSelected = 0;

        if(tglOwnTime1.isOn) {
                iSelected++;
        }

        if (tglOwnTime2.isOn) {
            iSelected++;
        }

        if (tglOwnTime3.isOn) {
            iSelected++;
        }

        if (tglOwnTime4.isOn) {
            iSelected++;
        }

        if (tglOwnTime5.isOn) {
            iSelected++;
        }

        if (tglOwnTime6.isOn) {
            iSelected++;
        }

        if (tglOwnTime7.isOn) {
            iSelected++;
        }

        if (tglOwnTime8.isOn) {
            iSelected++;
        }
        return iSelected;
    }

    /// <summary>
    /// Locks only toggles that are on. It is called when the count is 1, so it locks just the lone
    /// selection.
    /// </summary>
    private void DisableSelectedTimes()
    {
        if (tglOwnTime1.isOn) {
            tglOwnTime1.interactable = false;
        }
        
        if (tglOwnTime2.isOn) {
            tglOwnTime2.interactable = false;
        }
        
        if (tglOwnTime3.isOn) {
            tglOwnTime3.interactable = false;
        }
        
        if (tglOwnTime4.isOn) {
            tglOwnTime4.interactable = false;
        }
        
        if (tglOwnTime5.isOn) {
            tglOwnTime5.interactable = false;
        }
        
        if (tglOwnTime6.isOn) {
            tglOwnTime6.interactable = false;
        }
        
        if (tglOwnTime7.isOn) {
            tglOwnTime7.interactable = false;
        }
        
        if (tglOwnTime8.isOn) {
            tglOwnTime8.interactable = false;
        }
    }

    /// <summary>
    /// Unlocks all eight whatever their state. This also runs when the count drops to 0.
    /// </summary>
    private void EnableTimes()
    {
        tglOwnTime1.interactable = true;
        tglOwnTime2.interactable = true;
        tglOwnTime3.interactable = true;
        tglOwnTime4.interactable = true;
        tglOwnTime5.interactable = true;
        tglOwnTime6.interactable = true;
        tglOwnTime7.interactable = true;
        tglOwnTime8.interactable = true;
    }

    // Use this for initialization
    void Start() {
    }

    // Update is called once per frame
    void Update() {
        int iTimes = 0;

        iTimes = iCountSelectedTimes();

        // Example: going from one toggle to two unlocks all eight. Unticking back to one locks the
        // one left.
        if (iTimes != iTimeCountPrev) {
            if (1 == iCountSelectedTimes()) {
                DisableSelectedTimes();
            }
            else {
                EnableTimes();
            }
        }
        iTimeCountPrev = iTimes;
    }
}
