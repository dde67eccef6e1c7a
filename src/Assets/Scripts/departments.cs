/*
 * Builds a list of department toggles from globals.sDepartments, a '/'-separated string, by
 * cloning the goDepartment template under Parent. Click takes the first toggle that is on and
 * stores it in PlayerPrefs and globals. It also records the current list as DepartmentsPrev and
 * moves to the settings state. GetDepartments fetches the list from the server, stores it in
 * globals on success, and builds the list either way.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;


public class departments : MonoBehaviour
{
    public Transform Parent;
    public GameObject goDepartment;
    public Button btnConfirm;

    /// <summary>
    /// Fixed slots for the created items. iItems says how many are filled.
    /// </summary>
    private GameObject[] goListItems = new GameObject[100];
    private int iItems;
    private string sSelected = "";



    public void Click()
    {
        string sNewSelection = GetSelection();
        if ("" != sNewSelection) {
            sSelected = sNewSelection;
            Debug.Log("Selected:" + sSelected);
            // Storing the list just confirmed as DepartmentsPrev is what MenuHandler later
            // compares against the stored department list.
            PlayerPrefs.SetString("DepartmentsPrev", globals.sDepartments);
            PlayerPrefs.SetString("Department", sSelected);
            globals.sDepartment = sSelected;
            globals.iProgramState = (int)globals.programState.settings;
        }
    }

    public void Confirm() {
    }

    /// <summary>
    /// Scans items in list order and returns the first checked label. It returns "" when none is
    /// checked, and Click then does nothing.
    /// </summary>
    private string GetSelection()
    {
        int i = 0;

        for (i = 0; i < iItems; i++) {
            GameObject goTmp = goListItems[i];
            if (goTmp.transform.GetComponent<Toggle>().isOn) {
                return goTmp.transform.Find("Label").GetComponent<Text>().text;
            }
        }


        return "";
    }
    private IEnumerator GetDepartments() {
        // Sends the first 20 characters of the licence code, so the code must be at least that
        // long.
        string sUrl = "https://admin.vendor-site.example/public/departments.php?input=" + globals.sSettingsLicCode.Substring(0, 20);
        UnityWebRequest www = UnityWebRequest.Get(sUrl);
        yield return www.Send();

        if (www.isNetworkError || www.isHttpError) {
            Debug.Log(www.error);
        }
        else {
            Debug.Log(www.downloadHandler.text);
            globals.sDepartments = www.downloadHandler.text;
        }

        // Runs on error too, using whatever list globals already held.
        CreateList(globals.sDepartments);
    }

    private void CreateList(string sDepartments) {
        string[] sArr;
        int i = 0;

        // Example: "A/B" gives two items. An empty string gives one item with an empty label, and
        // a trailing '/' adds an empty item.
        sArr = sDepartments.Split('/');
        for (i = 0; i < sArr.Length; i++) {
            goListItems[i] = AddListItem(sArr[i]);
        }
        iItems = i;
    }

    private GameObject AddListItem(string sValue) {
        GameObject newObj;

        newObj = Instantiate(goDepartment, Parent);
        newObj.SetActive(true);
        newObj.transform.Find("Label").GetComponent<Text>().text = sValue;

        return newObj;
    }

    // Use this for initialization
    void Start()
    {
        // The confirm button starts disabled. The list is built from the department string globals
        // already holds.
        btnConfirm.interactable = false;
        CreateList(globals.sDepartments);
    }

    // Update is called once per frame
    void Update()
    {
    }
}
