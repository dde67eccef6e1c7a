/*
 * Sets the background sprite from the current local month, once in Start.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class bg : MonoBehaviour

{
    public Image imgBg;
    public Sprite imgSource1;
    public Sprite imgSource2;
    public Sprite imgSource3;
    public Sprite imgSource4;
    public Sprite imgSpring2;
    public Sprite imgFall2;


    void Start()
    {
        DateTime dtNow = DateTime.Now;
        // December to February use imgSource1, March imgSource2, April imgSpring2, May to August
        // imgSource3, September and October imgFall2, and November imgSource4. The choice is not
        // revisited if the app runs into a new month.
        switch (dtNow.Month) {
        case 1:
            imgBg.sprite = imgSource1;
            return;
        case 2:
            imgBg.sprite = imgSource1;
            return;
        case 3:
            imgBg.sprite = imgSource2;
            return;
        case 4:
            imgBg.sprite = imgSpring2;
            return;
        case 5:
            imgBg.sprite = imgSource3;
            return;
        case 6:
            imgBg.sprite = imgSource3;
            return;
        case 7:
            imgBg.sprite = imgSource3;
            return;
        case 8:
            imgBg.sprite = imgSource3;
            return;
        case 9:
            imgBg.sprite = imgFall2;
            return;
        case 10:
            imgBg.sprite = imgFall2;
            return;
        case 11:
            imgBg.sprite = imgSource4;
            return;
        case 12:
            imgBg.sprite = imgSource1;
            return;
        }
    }


    // Update is called once per frame
    void Update () {
	
	}
}
