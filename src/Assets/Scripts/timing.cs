/*
 * Offers skip and 10-minute-delay actions that both quit the application, and resets the next view
 * time on start. Each frame it shows the dialog once when the static quit-request flag is set.
 */
using System.Runtime.InteropServices;
using UnityEngine;

public class timing : MonoBehaviour
{

    public dbUser db;

	public notifications Notifications;

	public dialog myDialog;


		[DllImport("plugintest", EntryPoint = "Minimize")]
		private static extern int Minimize();

		private static bool bWantsToQuit=false;
		private static bool bProgramsWantsToQuit=false;


	public void SkipNow()
	{
		Application.Quit();
	}

	public void Delay10Min()
	{
		System.DateTime now = System.DateTime.Now;
		// The next view is set 600 (10 × 60) past the current ToUnixTime value.
		db.NextViewSet(globals.ToUnixTime(now)+(60*10));
		Application.Quit();
	}




    // Use this for initialization
    void Start()
    {
        db.NextViewSet(0);
    }
	// Update is called once per frame
	void Update()
	{
		if(bWantsToQuit)
		{
			if(myDialog.Status())
			{
				//dialog already active
			}
			else
			{
				myDialog.Show();
				bProgramsWantsToQuit=true;
			}
		}

		if(!myDialog.Status())
		{
			bProgramsWantsToQuit=false;
		}

		bWantsToQuit=false;
	}


}
