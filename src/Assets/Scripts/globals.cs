/*
 * Holds the program-wide state that the screens read and write as static fields: settings, licence
 * values, the exercise pool, subtitle arrays, and download and screen flags. Beside them sit
 * helpers for paths, Unix time, ids, e-mail and licence-code checks, a Windows registry lookup, a
 * screen-size test and building the random exercise pool. SetDataPath has to run before sDataPath
 * is used. initRandomPool fills sNames and iRandomPool, and it reads the exercises resource only
 * on its first call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;

// Everything the screens share: the settings between the database and the screens, flags and helpers.
public static class globals
{
    public enum programState { language, register, settings, programs, timing, statistics, help, player, terms, buy, department }

    public static int iProgramState = 0;
    public static int iPgmState = 0;
    public static bool bInitReady = false;
    public static bool bSettingsLoaded = false;
    public static bool bSettingsNeedLoad = false;
    public static bool bSettingsNeedSave = false;
    public static bool bSaveDisable = false;
    public static float currCountdownValue = 600.0f;
    public static string sDataPath = "";
    public static string imgEnd = "img_end.jpg";

    // Licence
    public static string sSettingsLicCode = "";
    public static string sSettingsUserCode = "";
    public static DateTime dtLicenceValid;
    public static bool bLicOk = false;
    public static bool bStandalone = false;
    public static bool bActivationEmail = true;
    public static bool bPersonalLicencing = true;
    public static bool bBuyDelay = false;
    public static int iEulaRev = 1;
    public static int iHrMode = 0;
    public static string sDepartments = "-";
    public static string sDepartment = "-";

    // Settings
    public static int iFirstTime = 1;
    public static int iSettingsLanguage = 0;
    public static int iSettingsTiming = 60;
    public static int iSettingsTimingOwn = 0;
    public static int iSettingsDayMask = 31;
    /// <summary>
    /// Group mask read by initRandomPool; the default 1 selects group 1 alone, and 5 (binary 101)
    /// would select groups 1 and 3.
    /// </summary>
    public static int iSettingsRandomGroups = 1;
    public static int iRandomSettings = 2;
    public static int iRandomPos = 0;
    public static int iVolume = 1000;
    public static int iQuality = 2;
    public static bool bQualityH264 = false;
    public static bool bMusic = true;
    public static string sSettingsOwnTime1 = "";
    public static string sSettingsOwnTime2 = "";
    public static string sSettingsOwnTime3 = "";
    public static string sSettingsOwnTime4 = "";
    public static string sSettingsOwnTime5 = "";
    public static string sSettingsOwnTime6 = "";
    public static string sSettingsOwnTime7 = "";
    public static string sSettingsOwnTime8 = "";
    public static string sSettingsTimingBegin = "8.00";
    public static string sSettingsTimingEnd = "17.00";

    // Exercises
    public static int[] iFavourites = new int[100];
    public static int iFavCount = 0;
    public static Dictionary<int, string> sNames = null;
    public static int[] iRandomPool = new int[0];
    public static int iRandomPoolSize = 0;
    public static bool bRandomize = false;
    public static int iSelectedVideo = 0;
    public static bool bFavouritesView = false;
    public static int iNotifyCount = 0;

    // Player, subtitles and downloads
    public static bool bVideoPrepared = false;
    public static string[] srt_subtitles = new string[100];
    public static int[] srt_begin = new int[100];
    public static int[] srt_end = new int[100];
    public static int iSubtitleRows = 0;
    public static bool bDownloading = false;
    public static bool bDownloadAll = false;
    public static int iDownloadProgress = 0;
    public static int iDownloadStatus = 0;

    // Screen
    public static bool bGuiSmallScreen = false;
    public static bool bFirstQueryDone = false;
    public static bool bStatCompany = false;

    /// <summary>
    /// Parsed catalogue rows, each {exercise id, group}; null means the exercises resource has not
    /// been read yet.
    /// </summary>
    private static List<int[]> lCatalogue = null;

    public static DeviceOrientation Orientation
    {
        get { return Input.deviceOrientation; }
    }

    public static string sReportingServer
    {
        // Standalone builds read the reportserver value from the local-machine registry; other
        // builds read the Reporting preference, which is empty when never set.
        get {
            if (bStandalone) {
                return GetRegKeyLM("reportserver");
            }
            return PlayerPrefs.GetString("Reporting", "");
        }
    }

    public static void SetDataPath()
    {
        sDataPath = Application.persistentDataPath;
        Directory.CreateDirectory(sDataPath);
        bInitReady = true;
    }

    public static void RemoveDownloadedMediaFiles()
    {
        // Deletes only .mp4 files directly in sDataPath, not in subfolders; SetDataPath must have
        // run, since Directory.GetFiles throws on the initial empty path.
        foreach (string sFile in Directory.GetFiles(sDataPath, "*.mp4")) {
            File.Delete(sFile);
        }
    }

    public static void ExitTimerReset()
    {
        currCountdownValue = 600.0f;
    }

    public static int GetEpoch()
    {
        return (int)ToUnixTime(DateTime.Now);
    }

    public static long ToUnixTime(DateTime dtTime)
    {
        // Local and unspecified-kind times are converted to UTC first; the long cast truncates, so
        // 12.9 seconds after the epoch gives 12.
        return (long)(dtTime.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
    }

    public static string GetUniqueID()
    {
        return Guid.NewGuid().ToString("N");
    }

    public static string GetUserKey()
    {
        return Environment.UserName;
    }

    public static bool IsEmail(string sEmail)
    {
        return Regex.IsMatch(sEmail, @"^[^@\s]+@[^@\s]+\.[A-Za-z]{2,}$");
    }

    // The expiry date of a licence code, or default(DateTime) where the code is not a licence:
    // [0,20) licence id, [20,28) expiry yyyyMMdd, [28,30) hex sum of the first 28 character codes mod 256.
    public static DateTime LicenceValidate(string sCode)
    {
        DateTime dtExpiry;
        int iSum = 0;

        if (null == sCode || 30 != sCode.Length) {
            return default(DateTime);
        }
        // The eight characters must form a real date in exactly yyyyMMdd with no spaces; the
        // result is midnight at the start of that day.
        if (!DateTime.TryParseExact(sCode.Substring(20, 8), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out dtExpiry)) {
            return default(DateTime);
        }
        for (int i = 0; i < 28; i++) {
            iSum += sCode[i];
        }
        // X2 gives two uppercase hex digits, so a lowercase checksum fails: a character-code sum
        // of 2000 gives 2000 % 256 = 208, written D0.
        if ((iSum % 256).ToString("X2") != sCode.Substring(28, 2)) {
            return default(DateTime);
        }
        return dtExpiry;
    }

    public static void SetLicMode()
    {
        // Only the exact string company selects company licensing; a missing key reads as an empty
        // string and gives personal licensing.
        bPersonalLicencing = "company" != PlayerPrefs.GetString("lictype");
    }

    public static string GetRegKeyLM(string sValue)
    {
        string sRegKey = "SOFTWARE\\WOW6432Node\\BREAK PRO\\BREAK PRO\\";
        // Looks first under WOW6432Node, where 64-bit Windows keeps keys of 32-bit programs, and
        // tries the native path only when this lookup gives the empty default.
        string sKey=(string)Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\"+sRegKey, sValue, ""); 
        if(""==sKey)
        {
            sRegKey = "SOFTWARE\\BREAK PRO\\BREAK PRO\\";
            sKey=(string)Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\"+sRegKey, sValue, "");
        } 

        return sKey;
    }

    // Under a 7 inch diagonal.
    public static bool isSmallScreen()
    {
        // Unity reports a dpi of 0 when it cannot tell the density; such a screen counts as not
        // small.
        if (0 >= Screen.dpi) {
            return false;
        }
        // Pixel diagonal over dots per inch gives inches: 1080 by 1920 at 440 dpi is about 2203
        // pixels, about 5.0 inches, so small.
        return Math.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height) / Screen.dpi < 7.0;
    }

    // The exercises of the selected groups (group n is bit 1 << (n - 1)); the catalogue is read once.
    public static void initRandomPool()
    {
        List<int> lPool = new List<int>();

        if (null == lCatalogue) {
            lCatalogue = new List<int[]>();
            sNames = new Dictionary<int, string>();
            TextAsset txtCatalogue = (TextAsset)Resources.Load("exercises");
            foreach (string sLine in txtCatalogue.text.Split('\n')) {
                // Lines must be id;group;name once trimmed, which also drops a trailing carriage
                // return; blank lines and other field counts are skipped, while a non-numeric id
                // or group makes int.Parse throw.
                string[] aFields = sLine.Trim().Split(';');
                if (3 == aFields.Length) {
                    lCatalogue.Add(new int[] { int.Parse(aFields[0]), int.Parse(aFields[1]) });
                    // A repeated id keeps its last name here but stays twice in lCatalogue, so it
                    // can enter the pool twice.
                    sNames[int.Parse(aFields[0])] = aFields[2];
                }
            }
        }

        foreach (int[] aExercise in lCatalogue) {
            // Group 0 shifts by -1, which C# masks to 31, giving int.MinValue; the AND is then 0
            // or negative, never above 0, so such rows are never chosen.
            if ((iSettingsRandomGroups & (1 << (aExercise[1] - 1))) > 0) {
                lPool.Add(aExercise[0]);
            }
        }
        // Rebuilt on every call, so a change to iSettingsRandomGroups shows in the pool only after
        // another call.
        iRandomPool = lPool.ToArray();
        iRandomPoolSize = iRandomPool.Length;
    }
}
