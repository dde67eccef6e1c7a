using UnityEngine;
using UnityEngine.UI;

public class exiconhandler : MonoBehaviour
{
    public Button btnPlay;
    public Button btnAddFav;
    public Button btnRmFav;
    /// <summary>
    /// Scans only the first iFavCount entries of globals.iFavourites. With a count of zero it
    /// returns false.
    /// </summary>
    public bool isFav(int iVideo)
    {
        int i = 0;


        for (i = 0; i < globals.iFavCount; i++) {
            if (iVideo == globals.iFavourites[i]) {
                return true;
            }

        }

        return false;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Re-evaluated every frame, so exactly one favourite button shows while Play is visible,
        // and neither shows otherwise.
        if (btnPlay.IsActive()) {
            if (isFav(globals.iSelectedVideo)) {
                btnAddFav.gameObject.SetActive(false);
                btnRmFav.gameObject.SetActive(true);
            }
            else {
                btnAddFav.gameObject.SetActive(true);
                btnRmFav.gameObject.SetActive(false);
            }
        }
        else {
            //When the player is playing it is essential to not show the unnecessary controls 
            btnAddFav.gameObject.SetActive(false);
            btnRmFav.gameObject.SetActive(false);
        }
        
    }
}
