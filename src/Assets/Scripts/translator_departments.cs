using UnityEngine;
using UnityEngine.UI;

public class translator_departments : MonoBehaviour
{
public Text txtSelectDepartment;

	int iPrevLanguage;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

		// Reruns only when the language differs from the last seen value.
		if(iPrevLanguage==globals.iSettingsLanguage)
		{
			return;
		}
		iPrevLanguage=globals.iSettingsLanguage;

		txtSelectDepartment.text=parser.Txt("_SELECT_DEPARTMENT");
	}
}
