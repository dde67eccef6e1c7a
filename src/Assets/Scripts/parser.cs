/*
 * Returns the screen text for a key in the language set in globals.iSettingsLanguage, reloading
 * the whole table from that language's resource whenever the setting has changed since the last
 * lookup; an unknown key comes back as itself.
 */
using System.Collections.Generic;
using UnityEngine;

// The texts of the screens in the selected language (1 fi, 2 en, 3 sv, 4 ru), one file a language in Resources/texts.
public static class parser
{
    private static int iLoadedLanguage = -1;
    private static Dictionary<string, string> dTexts = new Dictionary<string, string>();

    public static string Txt(string sKey)
    {
        string sText;

        if (iLoadedLanguage != globals.iSettingsLanguage) {
            iLoadedLanguage = globals.iSettingsLanguage;
            dTexts.Clear();
            TextAsset txtAsset = (TextAsset)Resources.Load("texts/" + LanguageCode());
            foreach (string sLine in txtAsset.text.Split('\n')) {
                int iPos = sLine.IndexOf('=');
                if (iPos > 0) {
                    // Splits at the first =, so values may contain = signs; lines without one or
                    // starting with it are skipped, a literal \n becomes a newline, and a repeated
                    // key keeps its last value.
                    dTexts[sLine.Substring(0, iPos)] = sLine.Substring(iPos + 1).TrimEnd('\r').Replace("\\n", "\n");
                }
            }
        }

        if (dTexts.TryGetValue(sKey, out sText)) {
            return sText;
        }
        return sKey;
    }

    private static string LanguageCode()
    {
        switch (globals.iSettingsLanguage) {
            case 1: return "fi";
            case 3: return "sv";
            case 4: return "ru";
            // The initial setting 0 and the setting 2 both land here.
            default: return "en";
        }
    }
}
