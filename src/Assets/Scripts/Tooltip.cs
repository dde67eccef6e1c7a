/*
 * Shows or hides the GameObject this script is attached to. It is hidden at Start and again in
 * OnDisable.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tooltip : MonoBehaviour
{
    public Text txtTooltip;

    public void TooltipShow() {
        gameObject.SetActive(true); 
    }

    public void TooltipHide() { 
        gameObject.SetActive(false); 
    }


    void Start()
    {         
        TooltipHide();
    }


    void OnDisable()
    {
        TooltipHide();
    }


    void Update()
    {
    }
}
