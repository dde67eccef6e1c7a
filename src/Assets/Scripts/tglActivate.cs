using UnityEngine;
using UnityEngine.UI;

public class tglActivate : MonoBehaviour
{
    public Toggle tglToggle;

    /// <summary>
    /// Only turns the toggle on; nothing here turns it off.
    /// </summary>
    public void SetSelected()
    {
        tglToggle.isOn = true;
    }



    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
