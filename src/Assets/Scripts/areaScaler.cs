/*
 * At start, stores in globals whether the screen counts as small. MenuHandler reads that flag to
 * choose player menu variants.
 */
using UnityEngine;
using UnityEngine.UI;

public class areaScaler : MonoBehaviour {

    public RectTransform exArea;
    public GameObject exGroups;

    // Use this for initialization
    void Start() {
        globals.bGuiSmallScreen = globals.isSmallScreen();
        shrinkMiddleArea();
    }

    public void expandMiddleArea() {
    }

    public void shrinkMiddleArea() {
    }
}
