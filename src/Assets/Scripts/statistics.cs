/*
 * Draws a bar chart of counts over a date range. The data comes from local databases (db or
 * dbCompany, picked by globals.bStatCompany) or from a reporting server queried per department.
 * Search reads the begin and end fields and calls GetCompanyReport in HR mode 2 with company stats
 * on; otherwise it calls GetUserReportV1. Both chart paths fill up to 52 bars, located by name in
 * Start, and scale each bar to the largest value. They write that maximum and its 75, 50 and 25
 * percent to four axis labels. Update runs a first 7-day query, syncs HR field visibility and
 * reruns Search after GetCompanyReport's two-second delay.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Globalization;
using System.IO;
using UnityEngine.Networking;

public class statistics : MonoBehaviour {
	public GameObject goModeDepartment;
	public GameObject lrStatistics; 
	/// <summary>
	/// Department toggles created by CreateDepartmentList; iItems says how many slots are in use.
	/// </summary>
	private GameObject[] goListItems = new GameObject[100];
	private int iItems = 0;
	public GameObject goDepartment;
	public GameObject goBars;
	public Transform ParentL;
	public Transform ParentR;
	public GameObject goDepartmentL;
	public GameObject goDepartmentR;
	public InputField txtBegin;
	public InputField txtEnd;
	public dbUser db;
	public dbCompany dbCompany;
	public GameObject UserCount;
	public Text txtUsers;

	/// <summary>
	/// Sized 53, but Start fills only indices 0-51, and every loop stays below 52.
	/// </summary>
	private Image[] Bars = new Image[53];
	private Text[] BarLabels = new Text[53];
	private int[] iValues = new int[53];

	public GameObject goHrField1;
	public GameObject goHrField2;

	/// <summary>
	/// Cached state so Update changes HR field visibility only when a value changes; 999 makes the
	/// first comparison differ.
	/// </summary>
	int iHrModePrev = 999;
	bool bHrModeUsersPrev = true;

	/// <summary>
	/// sSelected holds the department name; sBegin and sEnd hold dates as day.month.year, matching
	/// ParseDate.
	/// </summary>
	string sSelected = "";
	string sBegin = "";
	string sEnd = "";

	void Start () 
	{
		int i = 0;

		for ( i = 0; i < 52; i++)
		{
			Bars[i] = GameObject.Find("Bar (" + i.ToString() + ")").GetComponent<Image>();
			BarLabels[i] = GameObject.Find("BarLabel (" + i.ToString() + ")").GetComponent<Text>();
		}
		lrStatistics.SetActive(false);
	}

	/// <summary>
	/// Returns the label of the first toggle that is on, or "" when none is.
	/// </summary>
	string GetSelection()
	{
		int i = 0;
		for ( i = 0; i < iItems; i++ )
		{
			GameObject g = goListItems[i];
			Toggle t = g.transform.GetComponent<Toggle>();
			if ( true == t.isOn )
			{
				return g.transform.Find("Label").GetComponent<Text>().text;
			}
		}
		return "";
	}

	/// <summary>
	/// With no department ticked, the view stays as it is. Otherwise the name is kept and the
	/// server report for it starts.
	/// </summary>
	public void Click () 
	{
		string sSelection = "";

		sSelection = GetSelection();
		if ( "" != sSelection )
		{
			sSelected = sSelection;
			UnityEngine.Debug.Log( "Selected:" + sSelected );
		} 
		else 
		{
			return;
		}

		goDepartment.SetActive(false);
		goBars.SetActive(true);

		StartCoroutine(GetCompanyReport2(sSelected));
	}

	/// <summary>
	/// Column 1 goes under ParentL and any other value under ParentR. Each new toggle starts off.
	/// </summary>
	GameObject AddListItem(string sValue, int iColumn)
	{
		GameObject g;
		if ( 1 == iColumn )
		{
			g = Instantiate(goDepartmentL, ParentL);
		}
		else
		{
			g = Instantiate(goDepartmentR, ParentR);
		}
		g.SetActive(true);
		g.transform.Find("Label").GetComponent<Text>().text = sValue;
		g.transform.GetComponent<Toggle>().isOn = false;

		return g;
	}

	void CreateDepartmentList(string sDepartments)
	{
		string[] sNames;
		int i = 0;
		int iCol = 1;

		sNames = sDepartments.Split('/');
		for ( i = 0; i < sNames.Length; i++)
		{
			// Names at indices 0-5 fill the left column and the rest go to the right.
			if ( i > 5 )
			{
				iCol = 2;
			}
			goListItems[i] = AddListItem(sNames[i], iCol);
		}
		iItems = i;
	}

	public void SelectCompanyUsage()
	{
		sSelected = "";
		GetCompanyReport();
	}

	/// <summary>
	/// The range ends today and begins iDays-1 days earlier, so it covers iDays calendar days
	/// inclusive; 7 starts six days back. Day and month are unpadded, which fits ParseDate's d and
	/// M.
	/// </summary>
	public void SetScale( int iDays )
	{
		DateTime dtEnd = System.DateTime.Now;
		DateTime dtBegin = System.DateTime.Now.AddDays(1-iDays);

		sBegin = dtBegin.Day.ToString() + "." + dtBegin.Month.ToString() + "." + dtBegin.Year.ToString();
		sEnd = dtEnd.Day.ToString() + "." + dtEnd.Month.ToString() + "." + dtEnd.Year.ToString();
		txtBegin.text = sBegin;
		txtEnd.text = sEnd;
		Search();
	}

	private DateTime ParseDate( string sDate )
	{
		// Callers append " 00:00:01" or " 23:59:59" to a day.month.year string. Text not in this
		// shape makes ParseExact throw a FormatException.
		return DateTime.ParseExact( sDate, "d'.'M'.'yyyy HH:mm:ss", null );
	}

	public void SelectDepartment()
	{
		int i = 0;

		goDepartment.SetActive(true);
		goBars.SetActive(false);

		// The list is built only once; later calls just switch every toggle off.
		if (0 == iItems)
		{
			CreateDepartmentList(globals.sDepartments);
		} 
		else 
		{
			for ( i = 0; i < iItems; i++)
			{
				GameObject go = goListItems[i];
				Toggle t = go.transform.GetComponent<Toggle>();
				t.isOn = false;
			}
		}
	}

	public void Search()
	{
		sBegin = txtBegin.text;
		sEnd = txtEnd.text;
		if ( ( 2 == globals.iHrMode ) && ( true == globals.bStatCompany ) )
		{
			GetCompanyReport();
		} 
		else 
		{
			GetUserReportV1();
		}
	}

	void GetUserReportV1()
	{
		int i = 0;
		float fratemax = 0;

		globals.ExitTimerReset();

		goDepartment.SetActive(false);
		goBars.SetActive(true);

		for ( i = 0; i < 52; i++)
		{
			Bars[i].gameObject.SetActive(false);
			BarLabels[i].gameObject.SetActive(false);
		}

		DateTime create;
		DateTime enddate;
		DateTime begindate;
		int iBars = 52;
		int valuemax = 0;
		int totalsum = 0;
		long from = 0;
		long to = 0;

		// The range spans 00:00:01 of the first day to 23:59:59 of the last. For a 7-day range
		// TotalDays is about 6.99, so iDays is 6.
		create = ParseDate(sBegin + " 00:00:01");
		enddate = ParseDate(sEnd + " 23:59:59");
		begindate = create;
		int iDays = (int)(enddate - begindate).TotalDays;

		for ( i = 0; i < iBars; i++)
		{
			Bars[i].gameObject.SetActive(true);
			BarLabels[i].gameObject.SetActive(true);
			from = globals.ToUnixTime( create );
			// Ranges over 52 days use week buckets of 604800 seconds; shorter ones use day buckets
			// of 86400 seconds, each starting at from.
			if ( iDays > 52 )
			{
				to = from + (60*60*24*7);
			} else {
				to = from + (60*60*24);
			}
			if ( true == globals.bStatCompany )
			{
				iValues[i] = dbCompany.QueryCount( from, to );
			} else {
				iValues[i] = db.QueryCount( from, to );
			}
			totalsum += iValues[i];
			if ( iValues[i] > valuemax )
			{
				valuemax = iValues[i];
			}
			BarLabels[i].text = create.Day.ToString() + "\n" + create.Month.ToString();
			if ( iDays > 52 )
			{
				create = create.AddDays(7);
			} else {
				create = create.AddDays(1);
			}

			// Stops once the next bucket start reaches the end; i++ counts the bar just filled. A
			// 7-day range breaks after the seventh bar, so iBars is 7.
			if ( create >= enddate )
			{
				i++;
				break;
			}
		}
		iBars = i;

		for ( i = 0; i < iBars; i++)
		{
			float fPercent;
			// When every bucket is zero, all bars are drawn flat.
			if ( 0 == valuemax )
			{
				fPercent = 0;
			} else {
				fPercent = (float)iValues[i]/valuemax;
			}
			Bars[i].rectTransform.localScale = new Vector3 (1,fPercent,1);
		}

		fratemax = valuemax;
		Text labStat = GameObject.Find("labStat1").GetComponent<Text>();
		labStat.text = fratemax.ToString("F1");
		labStat = GameObject.Find("labStat2").GetComponent<Text>();
		labStat.text = (fratemax*0.75f).ToString("F1");
		labStat = GameObject.Find("labStat3").GetComponent<Text>();
		labStat.text = (fratemax*0.5f).ToString("F1");
		labStat = GameObject.Find("labStat4").GetComponent<Text>();
		labStat.text = (fratemax*0.25f).ToString("F1");

		int totaldays = 0;
		int totalcount = 0;

		if ( true == globals.bStatCompany )
		{
			totaldays = dbCompany.QueryTotalDays( globals.ToUnixTime(begindate), globals.ToUnixTime(enddate) );
			totalcount = dbCompany.QueryTotalCount( globals.ToUnixTime(begindate), globals.ToUnixTime(enddate) );
		} else {
			totaldays = db.QueryTotalDays( globals.ToUnixTime(begindate), globals.ToUnixTime(enddate) );
			totalcount = db.QueryTotalCount( globals.ToUnixTime(begindate), globals.ToUnixTime(enddate) );
		}
		labStat = GameObject.Find("txtStatDays").GetComponent<Text>();
		labStat.text = totaldays.ToString();
		labStat = GameObject.Find("txtStatAvg").GetComponent<Text>();
		// Zero counted days shows an average of "0" instead of dividing.
		if ( totaldays > 0 )
		{
			labStat.text = ((float)totalcount/totaldays).ToString("F1");
		} else {
			labStat.text = "0";
		}
		labStat = GameObject.Find("txtStatTotal").GetComponent<Text>();
		labStat.text = "0";
		txtUsers.text = "0";

		// In company mode the total stays "0" unless the user count is nonzero.
		if ( true == globals.bStatCompany )
		{
			int usercount = dbCompany.QueryUserCount( globals.ToUnixTime(begindate), globals.ToUnixTime(enddate) );
			txtUsers.text = usercount.ToString();
			if ( 0 != usercount )
			{
				labStat.text = totalcount.ToString();
			}
		} else {
			labStat.text = totalcount.ToString();
		}

	}

	/// <summary>
	/// iDownloadStatus is 1 while downloading, 2 on error and 3 once the file is saved.
	/// </summary>
	string progress = "";
	int iDownloadStatus = 0;
	
	/// <summary>
	/// Loops until the request is done, printing progress. On success it writes the bytes to
	/// company.db under persistentDataPath and then reopens dbCompany with Init.
	/// </summary>
	void CompanyReportDownload ( string sFile ) 
	{
		string TestURL = "https://reports.example/static/" + sFile;
		iDownloadStatus = 1;
		WWW wwwObject = new WWW (TestURL);
		while (!wwwObject.isDone) {
			progress = "downloaded " + (wwwObject.progress * 100).ToString() + "%...";
			print(progress);
			if ( wwwObject.error != null )
			{
				iDownloadStatus = 2;
			}
		}
		
		if (wwwObject.error != null) {
			UnityEngine.Debug.Log ( wwwObject.error );
			iDownloadStatus = 2;
			return ;
		} else {
			string sPathToSave = Application.persistentDataPath + "/company.db";
			File.WriteAllBytes(sPathToSave, wwwObject.bytes);
			print(sPathToSave);
			iDownloadStatus = 3;
			dbCompany.Init();
		}
	}

	/// <summary>
	/// Waits two seconds, then runs Search.
	/// </summary>
	IEnumerator SearchDelay() {
		
		print(Time.time);
		yield return new WaitForSeconds(2);
		print(Time.time);
		Search();
	}

	/// <summary>
	/// HR mode 2 goes straight to the server coroutine. Otherwise dbCompany is closed before its
	/// file is overwritten. The download name is the first 20 characters of the licence code, so
	/// the code needs at least 20. fOwnDelay makes Update rerun Search two seconds later.
	/// </summary>
	public void GetCompanyReport()
	{
		goDepartment.SetActive(false);
		goBars.SetActive(true);
		if ( 2 == globals.iHrMode )
		{
			StartCoroutine( GetCompanyReport2( sSelected ) );
			return;
		}
		txtUsers.text = "-";
		globals.bStatCompany = true;
		dbCompany.Close();
		string fname = globals.sSettingsLicCode.Substring(0,20);
		CompanyReportDownload( fname + ".db" );
		fOwnDelay = Time.time + 2;
	}

	public int GetWeekNumber(DateTime dtWhen)
	{
		// Weeks start on Monday, and week 1 is the first week with at least four days in the new
		// year.
		return CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(dtWhen, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
	}

	private IEnumerator GetCompanyReport2(string sDepartment)
	{
		int i = 0;
		string sURL = "";
		int iValue = 0;
		string sWhat = "";
		int iBars = 0;
		float fmax = 0;

		// Waits briefly before touching the UI.
		yield return new WaitForSeconds(0.1f);

		// An empty department is sent as "-".
		if ( "" == sDepartment )
		{
			sDepartment = "-";
		}
	
		DateTime create;
		DateTime enddate;
		
		create = ParseDate(sBegin + " 00:00:01");
		enddate = ParseDate(sEnd + " 23:59:59");
		
		// The bucket rule matches GetUserReportV1: over 52 days asks for weeks, otherwise days.
		if ( (int)(enddate - create).TotalDays > 52 )
		{
			sWhat = "week";
		} else {
			sWhat = "day";
		}

		UserCount.SetActive(true);

		globals.bStatCompany = true;

		Text labStat = GameObject.Find("txtStatTotal").GetComponent<Text>();
		labStat.text = "-";
		labStat = GameObject.Find("txtStatDays").GetComponent<Text>();
		labStat.text = "-";
		labStat = GameObject.Find("txtStatAvg").GetComponent<Text>();
		labStat.text = "-";
		labStat = GameObject.Find("txtStatTotal").GetComponent<Text>();
		labStat.text = "-";
		
		for ( i = 0; i < 52; i++)
		{
			Bars[i].gameObject.SetActive(false);
			BarLabels[i].gameObject.SetActive(false);
		}

		sURL = globals.sReportingServer + "/report/usercount/" + globals.sSettingsLicCode.Substring(0,20) + "/" + globals.ToUnixTime(create).ToString() + "/" + globals.ToUnixTime(enddate).ToString() + "/" + sDepartment;
		UnityWebRequest www = UnityWebRequest.Get(sURL);
		yield return www.Send();

		if (www.isNetworkError || www.isHttpError) {
			UnityEngine.Debug.Log (www.error);
			labStat = GameObject.Find("txtStatTotal").GetComponent<Text>();
			labStat.text = "ER:1";
			labStat = GameObject.Find("txtStatDays").GetComponent<Text>();
			labStat.text = "???";
			labStat = GameObject.Find("txtStatAvg").GetComponent<Text>();
			labStat.text = "???";
			labStat = GameObject.Find("txtStatTotal").GetComponent<Text>();
			labStat.text = "???";
		} else {
			UnityEngine.Debug.Log (www.downloadHandler.text);
			string sResponse = www.downloadHandler.text;
			int totalcount = 0;
			int totaldays = 0;

			// Expects four colon-separated parts: status, user count, total count and day count.
			// Only an "OK" status fills the labels; any other leaves "-". A first-request error
			// does not stop the second request.
			string[] sParts = sResponse.Split(':');
			if ( 4 != sParts.Length )
			{
				labStat = GameObject.Find("txtStatTotal").GetComponent<Text>();
				labStat.text = "ER:2";
				yield break;
			}
			if ("OK" == sParts[0])
			{
				totalcount = int.Parse( sParts[2] );
				totaldays = int.Parse( sParts[3] );
				txtUsers.text = sParts[1];
				labStat = GameObject.Find("txtStatTotal").GetComponent<Text>();
				labStat.text = totalcount.ToString();
				labStat = GameObject.Find("txtStatDays").GetComponent<Text>();
				labStat.text = totaldays.ToString();
				labStat = GameObject.Find("txtStatAvg").GetComponent<Text>();
				// A zero total or zero days shows "0" instead of dividing.
				if ( ( 0 == totaldays ) || ( 0 == totalcount ) )
				{
					labStat.text = "0";
				} else {
					labStat.text = ((float)totalcount / totaldays).ToString("F1");
				}
			}
		}

		sURL = globals.sReportingServer + "/report/excount/" + globals.sSettingsLicCode.Substring(0,20) + "/" + globals.ToUnixTime(create).ToString() + "/" + globals.ToUnixTime(enddate).ToString() + "/" + sWhat + "/" + sDepartment;
		UnityWebRequest wwwb = UnityWebRequest.Get(sURL);
		yield return wwwb.Send();
		
		if (wwwb.isNetworkError || wwwb.isHttpError) {
			UnityEngine.Debug.Log (wwwb.error);
			labStat = GameObject.Find("txtStatTotal").GetComponent<Text>();
			labStat.text = "ER:3";
			labStat = GameObject.Find("txtStatDays").GetComponent<Text>();
			labStat.text = "???";
			labStat = GameObject.Find("txtStatAvg").GetComponent<Text>();
			labStat.text = "???";
			labStat = GameObject.Find("txtStatTotal").GetComponent<Text>();
			labStat.text = "???";
			yield break;
		} else {
			string sResponse = wwwb.downloadHandler.text;
			UnityEngine.Debug.Log (sResponse );
			string[] sPairs;
			// "NO_DATA" ends the coroutine with bars hidden and axis labels unchanged.
			if ( "NO_DATA" != sResponse )
			{
				sPairs = wwwb.downloadHandler.text.Split(',');
			} else {
				yield break;
			}
			Dictionary<string, string> pairs = new Dictionary<string , string>();
			// The reply is comma-separated key:value pairs; an entry without exactly one colon is
			// skipped. A repeated key makes Dictionary.Add throw.
			for ( i = 0; i < sPairs.Length; i++)
			{
				string[] sPair = sPairs[i].Split(':');
				if ( 2 == sPair.Length )
				{
					pairs.Add( sPair[0], sPair[1] );
				}
			}
			create = ParseDate(sBegin + " 00:00:01");
			enddate = ParseDate(sEnd + " 23:59:59");
			i = 0;
			iValue = 0;
			string sKey;
			
			// Walks the range, building a key per bucket that must match the server's keys. Days
			// use yyyy-MM-dd. Weeks use the year, a dash and the unpadded week number, so week 5
			// gives year-5. A missing key counts as 0, and at most 52 buckets are read.
			while( ( create <= enddate ) && ( i < 52 ) ) 
			{
				if ( "week" == sWhat )
				{
					int weekNumber = GetWeekNumber(create);
					sKey = create.ToString("yyyy-" + weekNumber.ToString() );
				} else {
					sKey = create.ToString ("yyyy-MM-dd");
				}
				if ( true == pairs.ContainsKey(sKey) )
				{
					iValue = int.Parse( pairs[sKey] );
				} else {
					iValue = 0;
				}
				iValues[i] = iValue;
				if ( iValue > fmax )
				{
					fmax = iValue;
				}
				BarLabels[i].text = create.Day.ToString() + "\n" + create.Month.ToString();
				i++;
				if ( "week" == sWhat )
				{
					create = create.AddDays(7);
				} else {
					create = create.AddDays(1);
				}
			}
			// Bars are shown only if some bucket is nonzero; otherwise they stay hidden from the
			// reset above.
			if ( 0 != fmax )
			{
				iBars = i;
				for ( i = 0; i < iBars; i++)
				{
					float fPercent;
					Bars[i].gameObject.SetActive(true);
					BarLabels[i].gameObject.SetActive(true);
					if ( 0 == fmax )
					{
						fPercent = 0;
					} else {
						fPercent = (float)iValues[i]/fmax;
					}
					Bars[i].rectTransform.localScale = new Vector3 (1,fPercent,1);
				}
			}

		}

		labStat = GameObject.Find("labStat1").GetComponent<Text>();
		labStat.text = fmax.ToString("F1");
		labStat = GameObject.Find("labStat2").GetComponent<Text>();
		labStat.text = (fmax*0.75f).ToString("F1");
		labStat = GameObject.Find("labStat3").GetComponent<Text>();
		labStat.text = (fmax*0.5f).ToString("F1");
		labStat = GameObject.Find("labStat4").GetComponent<Text>();
		labStat.text = (fmax*0.25f).ToString("F1");
	}

	/// <summary>
	/// Switches to personal data and reruns the search.
	/// </summary>
	public void GetPersonalReport()
	{
		globals.bStatCompany = false;
		Search();
	}

	float fOwnDelay = 0;

	void Update() 
	{
		// On the first frame in the statistics state, queries the last 7 days once.
		if ( ( (int)globals.programState.statistics == globals.iProgramState ) && ( false == globals.bFirstQueryDone) )
		{
			SetScale(7);
			globals.bFirstQueryDone = true;
		}

		if ( iHrModePrev != globals.iHrMode )
		{
			if ( 0 == globals.iHrMode )
			{
				goHrField1.SetActive(false);
			} else {
				goHrField1.SetActive(true);
			}
			iHrModePrev = globals.iHrMode;
			if ( 2 == globals.iHrMode )
			{
				goModeDepartment.SetActive(true);
			} else {
				goModeDepartment.SetActive(false);
			}
		}

		if ( bHrModeUsersPrev != globals.bStatCompany )
		{
			goHrField2.SetActive(globals.bStatCompany);
			bHrModeUsersPrev = globals.bStatCompany;
		}

		// A fOwnDelay of 0 means no rerun is pending.
		if (( Time.time >= fOwnDelay ) && ( 0 != fOwnDelay ) )
		{
			fOwnDelay = 0;
			Search();
		}

	}
}
