/*
 * Quit-confirmation dialog, hidden at start. Show displays it and sets bDisplaying. Back cancels a
 * pending quit and hides it. Close quits the app.
 */
using UnityEngine;

public class dialog : MonoBehaviour {

    public GameObject goDialog;
    public bool bDisplaying = false;
    public bool Status() {
        return bDisplaying;
    }

	public void Show () {
        goDialog.SetActive(true);
        bDisplaying = true;
    }

    // Use this for initialization
    void Start () {
        goDialog.SetActive(false);
	}

    void Update()
    {

    }

    public void Back()
    {
        Application.CancelQuit();
        bDisplaying = false;
        goDialog.SetActive(false);
    }

    public void Close()
    {
        Application.Quit();
    }
}
