/*
 * Downloads video files into globals.sDataPath and keeps an end image refreshed. Start calls
 * cleanup, which deletes downloaded media when the stored media version differs. doDownload starts
 * doDownloadI only when the file is missing. Results go through globals.iDownloadStatus (0
 * pending, 1 finished or user-aborted, 2 error) and globals.iDownloadProgress. progressHandler
 * polls progress and aborts when globals.bDownloadAll turns false. Update clears that flag when
 * the user leaves the programs state mid-download.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using SimpleSQL;


public class downloader : MonoBehaviour
{
    string progress;
    Transform loaderParent;
    bool isDownload = false;
    bool bUserAbort = false;
    private int iImgEndCheckDone = 0;

    /// <summary>
    /// On a media version mismatch, this removes downloaded media, stores the new version and
    /// resets the img_end preference. A matching version returns at once.
    /// </summary>
    private void cleanup()
    {
        string sMedVer = "";

        sMedVer = "030501";
        if (sMedVer == PlayerPrefs.GetString("media_version")) {
            return;
        }

        globals.RemoveDownloadedMediaFiles();
        PlayerPrefs.SetString("media_version", sMedVer);
        PlayerPrefs.SetInt("img_end", 0);
    }

    /// <summary>
    /// Only checks. It returns 2 if the file exists and 1 if not, and never starts a download.
    /// </summary>
    public int doDownloadCheck(string sFile)
    {

        if (File.Exists(globals.sDataPath + "/" + sFile + ".mp4")) {
            print("found");
            return 2;  //File Exists already
        }
        else {
            print("Not found Downloading");
            return 1;  //Start downloading
        }
    }

    public int doDownload(string sFile, bool bHelp = false)
    {

        // Status is set to 0 even when the file exists and 2 is returned. No coroutine then runs,
        // so it stays 0.
        globals.iDownloadStatus = 0;    //sef to initial, returned back when finished with value

        string path = (globals.sDataPath + "/" + sFile + ".mp4");
        print(path);

        if (File.Exists(path)) {
            print("found");
            return 2;  //File Exists already
        }
        else {
            print("Not found Downloading");
            StartCoroutine(doDownloadI(sFile, bHelp));
            return 1;  //Start downloading
        }
    }

    private IEnumerator progressHandler(UnityWebRequest req)
    {
        // Aborts only on a change from true to false relative to the value at start. A download
        // begun with bDownloadAll false is never aborted here. The loop ends once doDownloadI
        // clears isDownload.
        bool bStatusPrev = globals.bDownloadAll;

        while (true == isDownload) {
            Debug.Log("Downloading : " + (req.downloadProgress * 100).ToString() + "%");
            // Example: a fraction of 0.37 is stored as 37.
            globals.iDownloadProgress = (int)((req.downloadProgress) * 100);
            yield return new WaitForSeconds(0.2f);

            if (true == bStatusPrev) {
                if (false == globals.bDownloadAll) {
                    bStatusPrev = globals.bDownloadAll;
                    bUserAbort = true;
                    req.Abort();
                }
            }
        }
    }

    private IEnumerator doDownloadI(string sFile, bool bHelp)
    {
        String sUrl = "";
        String sQuality = "";
        String sLanguage = "";
        String sMusic = "";

        bUserAbort = false;

        // Quality 1, 2 and 3 map to high, med and low. Any other value leaves the part empty.
        if (1 == globals.iQuality) {
            sQuality = "high";
        }
        if (2 == globals.iQuality) {
            sQuality = "med";
        }
        if (3 == globals.iQuality) {
            sQuality = "low";
        }

        // Language 1 maps to fi, 3 to sv, and anything else to en.
        switch (globals.iSettingsLanguage) {
            case 1: sLanguage = "fi"; break;
            case 3: sLanguage = "sv"; break;
            default: sLanguage = "en"; break;
        }

        if (true == globals.bMusic) {
            sMusic = "mu";
        }
        else {
            sMusic = "nm";
        }

        // H264 mode and help videos use the plain name. Other videos add quality, language and
        // music parts, for example "x_high_fi_mu.mp4". The local file is always saved as
        // sFile.mp4.
        if (true == globals.bQualityH264) {
            sUrl = "https://media.vendor-site.example/data/3.5.1/" + sFile + ".mp4";
        }
        else if (true == bHelp) {
            sUrl = "https://media.vendor-site.example/data/3.5.1/" + sFile + ".mp4";
        }
        else {
            sUrl = "https://media.vendor-site.example/data/3.5.1/" + sFile + "_" + sQuality + "_" + sLanguage + "_" + sMusic +".mp4";
        }
        
        Debug.Log("URL:" + sUrl);

        using (UnityWebRequest request = UnityWebRequest.Get(sUrl)) {
            request.downloadHandler = new DownloadHandlerBuffer();
            Debug.Log("Trying the download");

            isDownload = true;
            globals.bDownloading = true;
            // Requests fail after 180 seconds.
            request.timeout = 180;
            StartCoroutine(progressHandler(request));

            yield return request.SendWebRequest();
            // Progress is forced to 100 and there is a one-second wait before the result is
            // handled. downloadIconHandler treats 100 as finished.
            isDownload = false;
            globals.bDownloading = false;
            globals.iDownloadProgress = 100;
            yield return new WaitForSeconds(1f);

            if (request.isNetworkError || request.isHttpError) {
                // A user abort reports status 1, the same as success, although no file is written.
                if (true == bUserAbort) {
                    globals.iDownloadStatus = 1;
                }
                else {
                    Debug.Log("Download Error");
                    Debug.Log(request.error);
                    globals.iDownloadStatus = 2;
                    globals.iDownloadProgress = 0;
                    yield return null;
                }
            }
            else {
                String path = (globals.sDataPath + "/" + sFile + ".mp4");
                Debug.Log(path);
                // The whole body is held in memory, then written over any existing file.
                System.IO.File.WriteAllBytes(path, request.downloadHandler.data);
                print(path);
                globals.iDownloadStatus = 1;
            }
        }
        yield return null;
    }

    private IEnumerator doImgEndDownloadI()
    {
        String sUrl = "";

        // Polls once a second until a licence code exists. Standalone mode then stops without
        // fetching.
        while ("" == globals.sSettingsLicCode) {
            yield return new WaitForSeconds(1f);
        }

        if(true == globals.bStandalone) {
            yield break;
        }

        yield return new WaitForSeconds(3f);

        for (; ;) { //Endless loop, only exits when program closes

            sUrl = "https://admin.vendor-site.example/public/logo.php?lic=" + globals.sSettingsLicCode;
            Debug.Log(sUrl);

            using (UnityWebRequest request = UnityWebRequest.Get(sUrl)) {
                request.downloadHandler = new DownloadHandlerBuffer();

                yield return request.SendWebRequest();

                if (request.isNetworkError) {
                    Debug.Log("doImgEndDownloadI Error");
                    yield return null;
                }
                else if (request.isHttpError) {
                    Debug.Log("http Error");
                }
                else {
                    String path = (globals.sDataPath + "/img_end.jpg");

                    Debug.Log(path);
                    // Responses of 10 bytes or fewer are treated as no image, and the existing
                    // file is kept.
                    if (request.downloadedBytes > 10) {
                        System.IO.File.WriteAllBytes(path, request.downloadHandler.data);
                        yield return null;
                    }
                }
            }
            // Refetches every 8 hours for as long as the app runs.
            yield return new WaitForSeconds(28800); //28800 8h

        }

    }


    // Use this for initialization
    void Start()
    {
        cleanup();
        // The end-image loop starts only when globals.imgEnd is missing at the path derived from
        // Application.dataPath.
        if (false == System.IO.File.Exists(Application.dataPath.Replace("mivilor_Data","") + globals.imgEnd)) {
            StartCoroutine(doImgEndDownloadI());
        }

    }

    // Update is called once per frame
    void Update()
    {

        // Leaving the programs state during a download clears bDownloadAll, which progressHandler
        // treats as a user abort.
        if (true == isDownload) {
            if ((int)globals.programState.programs != globals.iProgramState) {
                globals.bDownloadAll = false;
            }
        }
    }
}
