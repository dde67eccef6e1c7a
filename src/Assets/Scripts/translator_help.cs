/*
 * Swaps the seven help images and texts for the current language when it changes, and writes the
 * version line once at start.
 */
using UnityEngine;
using UnityEngine.UI;

public class translator_help : MonoBehaviour
{
public Image imgHelp1;
public Image imgHelp2;
public Image imgHelp3;
public Image imgHelp4;
public Image imgHelp5;
public Image imgHelp6;
public Image imgHelp7;

public Text txtHelp1;
public Text txtHelp2;
public Text txtHelp3;
public Text txtHelp4;
public Text txtHelp5;
public Text txtHelp6;
public Text txtHelp7;

public Text txtCopyright;


	/// <summary>
	/// Starts at 0, so the images load on the first frame with a non-zero language.
	/// </summary>
	int iPrevLanguage;
	public Text txtVideoTitle;

	// Use this for initialization
	void Start () {	
		 // The version comes from Application.version and is written once, in Start.
		 txtCopyright.text="Version: "+Application.version+"\n\nCopyright - Example Publisher \r\nSoftware development - Example Developer\r";
	}
	
	// Update is called once per frame
	void Update () {
		// Language 1 maps to fi, 3 to sv, 4 to ru and every other value to en; for example,
		// language 4 loads help/help3_ru for the third image.
		string sLang="en";

		if(iPrevLanguage==globals.iSettingsLanguage)
		{
			return;
		}
		iPrevLanguage=globals.iSettingsLanguage;

		if(1==globals.iSettingsLanguage)
		{
			sLang="fi";
		}
		if(3==globals.iSettingsLanguage)
		{
			sLang="sv";
		}

        if(4 == globals.iSettingsLanguage)
        {
            sLang = "ru";
        }

        // Resources.Load returns null when no sprite exists at the path, which leaves that image
        // without a sprite.
        imgHelp1.sprite=(Sprite)Resources.Load("help/help1_"+sLang, typeof(Sprite));
		imgHelp2.sprite=(Sprite)Resources.Load("help/help2_"+sLang, typeof(Sprite));
		imgHelp3.sprite=(Sprite)Resources.Load("help/help3_"+sLang, typeof(Sprite));
		imgHelp4.sprite=(Sprite)Resources.Load("help/help4_"+sLang, typeof(Sprite));
		imgHelp5.sprite=(Sprite)Resources.Load("help/help5_"+sLang, typeof(Sprite));
		imgHelp6.sprite=(Sprite)Resources.Load("help/help6_"+sLang, typeof(Sprite));
		imgHelp7.sprite=(Sprite)Resources.Load("help/help7_"+sLang, typeof(Sprite));

		txtHelp1.text = parser.Txt("_HELP_1");
		txtHelp2.text = parser.Txt("_HELP_2");
		txtHelp3.text = parser.Txt("_HELP_3");
		txtHelp4.text = parser.Txt("_HELP_4");
		txtHelp5.text = parser.Txt("_HELP_5");
		txtHelp6.text = parser.Txt("_HELP_6");
		txtHelp7.text = parser.Txt("_HELP_7");
		txtVideoTitle.text=parser.Txt("_HELP_VIDEO");
		
	}
}
