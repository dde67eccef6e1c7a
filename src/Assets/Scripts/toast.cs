using System.Diagnostics;
using UnityEngine;


public class toast : MonoBehaviour
{
	// Notifications
	private float alerttime = 0.0f;

	// launcher toast notification
	private void Notify()      // Launcher notification
	{

		string sExe=Application.dataPath + "/../breaklauncher.exe";
		print(sExe);
		Process myProcess = new Process();
		myProcess.StartInfo.FileName = sExe;
		myProcess.StartInfo.Arguments = "-notify -"+globals.iSettingsLanguage;
		myProcess.Start();
		myProcess.Dispose();
	}

	// Use this for initialization
	void Start()
	{

	}
	// Update is called once per frame
	void Update()
	{
		//Loop alert
		if (globals.iNotifyCount != 0)
		{
			// alerttime starts at 0, so the first notice is immediate, then at most one per
			// minute, each using one count.
			if (Time.time > alerttime)
			{

				Notify();      // Launcher toast notification  
				alerttime = Time.time + 60.0f;
				globals.iNotifyCount--;

			}
		}

	}
}
