/*
 * Drives the parts of a download icon each frame. There are two modes, chosen by whether goButton
 * is assigned. With a button, the local flags follow globals.bDownloading and iStatus is forced to
 * 0. Without one, every part is hidden in favourites view. Then a running download shows the
 * handle and either a percentage or the arrow, and an idle icon shows the arrow only in
 * download-all status.
 */
using UnityEngine;
using UnityEngine.UI;

public class downloadIconHandler : MonoBehaviour {

    public GameObject goButton;
    public GameObject goDownload;
    public GameObject goArrow;
    public GameObject goHandle;
    public GameObject goText;
    public Text txtPercentage;
    int iStatus = 0; //0 normal, 1 - press download all
    bool bDownloading = false;
    bool bFavModePrev = true;

    public void SetStatusNormal() {
        iStatus = 0;
    }

    public void SetStatusDownloadAll()
    {
        iStatus = 1;
    }

    public void SetStatusDownloading()
    {
        bDownloading = true;
    }

    public void SetStatusDownloadingEnded()
    {
        bDownloading = false;
    }

    public bool QueryDownloadAllIcon()
    {
        if(1 == iStatus) {
            return true;
        }
        else {
            return false;
        }
    }


    /// <summary>
    /// True while a download-all request is pending or a download is running.
    /// </summary>
    public bool QueryDownload()
    {
        if (1 == iStatus || true == bDownloading) {
            return true;
        }
        else {
            return false;
        }
    }

    public void HoverOn()
    {

    }

    public void HoverOff()
    {

    }



    // Use this for initialization
    void Start () {
        txtPercentage.text = "";
    }

	// Update is called once per frame
	void Update () {

        // In button mode iStatus is reset to 0 every frame, so SetStatusDownloadAll has no lasting
        // effect here.
        if (null != goButton) {
            if (false == globals.bDownloading) {
                bDownloading = false;
                iStatus = 0;
            }
            else {
                bDownloading = true;
                iStatus = 0;
            }
        }
        else {
            if (true == globals.bFavouritesView) {
                goDownload.SetActive(false);
                goHandle.SetActive(false);
                goArrow.SetActive(false);
                goText.SetActive(false);
                return;
            }
        }

        if (true == bDownloading) {
            goDownload.SetActive(true);
            goHandle.SetActive(true);
            if (0 == iStatus) {
                goText.SetActive(true);
                // Example: progress 45 shows "45%". A value of 100, or a negative one, shows
                // nothing.
                if (100 == globals.iDownloadProgress || 0 > globals.iDownloadProgress) {
                    txtPercentage.text = "";
                }
                else {
                    txtPercentage.text = globals.iDownloadProgress.ToString() + "%";
                }
                goArrow.SetActive(false);
            }
            else {
                goText.SetActive(false);
                goArrow.SetActive(true);
            }
        }
        else {
            if(0 == iStatus) {
                goDownload.SetActive(false);
                goArrow.SetActive(false);
            }
            if(1 == iStatus) {
                goDownload.SetActive(true);
                goArrow.SetActive(true);
            }
            goHandle.SetActive(false);
            goText.SetActive(false);
        }

        // Progress 100 clears the local flag. In button mode the next frame re-reads
        // globals.bDownloading anyway.
        if(100 == globals.iDownloadProgress) {
            bDownloading = false;
        }
    }
}
