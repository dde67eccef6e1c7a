using UnityEngine;


public class buy : MonoBehaviour {

    public GameObject goBtnTerms;
    public GameObject goBtnBuy;
    public GameObject goBtnPrivacy;
	// Use this for initialization
	void Start () {
    }
	
	// Update is called once per frame
	void Update () {

            // Runs every frame, so these buttons stay hidden even if enabled elsewhere.
            goBtnTerms.SetActive(false);
            goBtnBuy.SetActive(false);
            goBtnPrivacy.SetActive(false);

    }
}
