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

	private Image[] Bars = new Image[53];
	private Text[] BarLabels = new Text[53];
	private int[] iValues = new int[53];

	public GameObject goHrField1;
	public GameObject goHrField2;

	int iHrModePrev = 999;
	bool bHrModeUsersPrev = true;

	string sSelected = "";
	string sBegin = "";
	string sEnd = "";

	void Start () 
	{
		int r1 = 0;

		for ( r1 = 0; r1 < 52; r1++)
		{
			Bars[r1] = GameObject.Find("Bar (" + r1.ToString() + ")").GetComponent<Image>();
			BarLabels[r1] = GameObject.Find("BarLabel (" + r1.ToString() + ")").GetComponent<Text>();
		}
		lrStatistics.SetActive(false);
	}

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

	public void Click () 
	{
		string r1 = "";

		r1 = GetSelection();
		if ( "" != r1 )
		{
			sSelected = r1;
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
		string[] r1;
		int r2 = 0;
		int iCol = 1;

		r1 = sDepartments.Split('/');
		for ( r2 = 0; r2 < r1.Length; r2++)
		{
			if ( r2 > 5 )
			{
				iCol = 2;
			}
			goListItems[r2] = AddListItem(r1[r2], iCol);
		}
		iItems = r2;
	}

	public void SelectCompanyUsage()
	{
		sSelected = "";
		GetCompanyReport();
	}

	public void SetScale( int iDays )
	{
		DateTime dt = System.DateTime.Now;
		DateTime db = System.DateTime.Now.AddDays(1-iDays);

		sBegin = db.Day.ToString() + "." + db.Month.ToString() + "." + db.Year.ToString();
		sEnd = dt.Day.ToString() + "." + dt.Month.ToString() + "." + dt.Year.ToString();
		txtBegin.text = sBegin;
		txtEnd.text = sEnd;
		Search();
	}

	private DateTime ParseDate( string sDate )
	{
		string sfullface = "d'.'M'.'yyyy HH:mm:ss";
		return DateTime.ParseExact( sDate, sfullface, null );
	}

	public void SelectDepartment()
	{
		int r1 = 0;

		goDepartment.SetActive(true);
		goBars.SetActive(false);

		if (0 == iItems)
		{
			CreateDepartmentList(globals.sDepartments);
		} 
		else 
		{
			for ( r1 = 0; r1 < iItems; r1++)
			{
				GameObject go = goListItems[r1];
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
		int r1 = 0;
		float fratemax = 0;

		globals.ExitTimerReset();

		goDepartment.SetActive(false);
		goBars.SetActive(true);

		for ( r1 = 0; r1 < 52; r1++)
		{
			Bars[r1].gameObject.SetActive(false);
			BarLabels[r1].gameObject.SetActive(false);
		}

		DateTime create;
		DateTime enddate;
		DateTime enddate2;
		int INDEX = 52;
		int valuemax = 0;
		int totalsum = 0;
		long from = 0;
		long to = 0;

		create = ParseDate(sBegin + " 00:00:01");
		enddate = ParseDate(sEnd + " 23:59:59");
		enddate2 = create;
		int iDays = (int)(enddate - enddate2).TotalDays;

		for ( r1 = 0; r1 < INDEX; r1++)
		{
			Bars[r1].gameObject.SetActive(true);
			BarLabels[r1].gameObject.SetActive(true);
			from = globals.ToUnixTime( create );
			if ( iDays > 52 )
			{
				to = from + (60*60*24*7);
			} else {
				to = from + (60*60*24);
			}
			if ( true == globals.bStatCompany )
			{
				iValues[r1] = dbCompany.QueryCount( from, to );
			} else {
				iValues[r1] = db.QueryCount( from, to );
			}
			totalsum += iValues[r1];
			if ( iValues[r1] > valuemax )
			{
				valuemax = iValues[r1];
			}
			BarLabels[r1].text = create.Day.ToString() + "\n" + create.Month.ToString();
			if ( iDays > 52 )
			{
				create = create.AddDays(7);
			} else {
				create = create.AddDays(1);
			}

			if ( create >= enddate )
			{
				r1++;
				break;
			}
		}
		INDEX = r1;

		for ( r1 = 0; r1 < INDEX; r1++)
		{
			float fPercent;
			if ( 0 == valuemax )
			{
				fPercent = 0;
			} else {
				fPercent = (float)iValues[r1]/(float)valuemax;
			}
			Bars[r1].rectTransform.localScale = new Vector3 (1,fPercent,1);
		}

		fratemax = valuemax;
		Text l1 = GameObject.Find("labStat1").GetComponent<Text>();
		l1.text = fratemax.ToString("F1");
		l1 = GameObject.Find("labStat2").GetComponent<Text>();
		l1.text = (fratemax*0.75f).ToString("F1");
		l1 = GameObject.Find("labStat3").GetComponent<Text>();
		l1.text = (fratemax*0.5f).ToString("F1");
		l1 = GameObject.Find("labStat4").GetComponent<Text>();
		l1.text = (fratemax*0.25f).ToString("F1");

		int nodata = 0;
		int ovuser = 0;

		if ( true == globals.bStatCompany )
		{
			nodata = dbCompany.QueryTotalDays( globals.ToUnixTime(enddate2), globals.ToUnixTime(enddate) );
			ovuser = dbCompany.QueryTotalCount( globals.ToUnixTime(enddate2), globals.ToUnixTime(enddate) );
		} else {
			nodata = db.QueryTotalDays( globals.ToUnixTime(enddate2), globals.ToUnixTime(enddate) );
			ovuser = db.QueryTotalCount( globals.ToUnixTime(enddate2), globals.ToUnixTime(enddate) );
		}
		l1 = GameObject.Find("txtStatDays").GetComponent<Text>();
		l1.text = nodata.ToString();
		l1 = GameObject.Find("txtStatAvg").GetComponent<Text>();
		if ( nodata > 0 )
		{
			l1.text = ((float)ovuser/(float)nodata).ToString("F1");
		} else {
			l1.text = "0";
		}
		l1 = GameObject.Find("txtStatTotal").GetComponent<Text>();
		l1.text = "0";
		txtUsers.text = "0";

		if ( true == globals.bStatCompany )
		{
			int usercount = dbCompany.QueryUserCount( globals.ToUnixTime(enddate2), globals.ToUnixTime(enddate) );
			txtUsers.text = usercount.ToString();
			if ( 0 != usercount )
			{
				l1.text = ovuser.ToString();
			}
		} else {
			l1.text = ovuser.ToString();
		}

	}

	string progress = "";
	int iDownloadStatus = 0;
	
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

	IEnumerator SearchDelay() {
		
		print(Time.time);
		yield return new WaitForSeconds(2);
		print(Time.time);
		Search();
	}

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
		return CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(dtWhen, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
	}

	private IEnumerator GetCompanyReport2(string sDepartment)
	{
		int r1 = 0;
		string rs1 = "";
		int r2 = 0;
		string sWhat = "";
		int r3 = 0;
		float fmax = 0;

		yield return new WaitForSeconds(0.1f);

		if ( "" == sDepartment )
		{
			sDepartment = "-";
		}
	
		DateTime create;
		DateTime enddate;
		
		create = ParseDate(sBegin + " 00:00:01");
		enddate = ParseDate(sEnd + " 23:59:59");
		
		if ( (int)(enddate - create).TotalDays > 52 )
		{
			sWhat = "week";
		} else {
			sWhat = "day";
		}

		UserCount.SetActive(true);

		globals.bStatCompany = true;

		Text l1 = GameObject.Find("txtStatTotal").GetComponent<Text>();
		l1.text = "-";
		l1 = GameObject.Find("txtStatDays").GetComponent<Text>();
		l1.text = "-";
		l1 = GameObject.Find("txtStatAvg").GetComponent<Text>();
		l1.text = "-";
		l1 = GameObject.Find("txtStatTotal").GetComponent<Text>();
		l1.text = "-";
		
		for ( r3 = 0; r3 < 52; r3++)
		{
			Bars[r3].gameObject.SetActive(false);
			BarLabels[r3].gameObject.SetActive(false);
		}

		rs1 = globals.sReportingServer + "/report/usercount/" + globals.sSettingsLicCode.Substring(0,20) + "/" + globals.ToUnixTime(create).ToString() + "/" + globals.ToUnixTime(enddate).ToString() + "/" + sDepartment;
		UnityWebRequest www = UnityWebRequest.Get(rs1);
		yield return www.Send();

		if (www.isNetworkError || www.isHttpError) {
			UnityEngine.Debug.Log (www.error);
			l1 = GameObject.Find("txtStatTotal").GetComponent<Text>();
			l1.text = "ER:1";
			l1 = GameObject.Find("txtStatDays").GetComponent<Text>();
			l1.text = "???";
			l1 = GameObject.Find("txtStatAvg").GetComponent<Text>();
			l1.text = "???";
			l1 = GameObject.Find("txtStatTotal").GetComponent<Text>();
			l1.text = "???";
		} else {
			UnityEngine.Debug.Log (www.downloadHandler.text);
			string r1x = www.downloadHandler.text;
			int nUsers = 0;
			int ovuser = 0;

			string[] r1s = r1x.Split(':');
			if ( 4 != r1s.Length )
			{
				l1 = GameObject.Find("txtStatTotal").GetComponent<Text>();
				l1.text = "ER:2";
				yield break;
			}
			if ("OK" == r1s[0])
			{
				nUsers = int.Parse( r1s[2] );
				ovuser = int.Parse( r1s[3] );
				txtUsers.text = r1s[1];
				l1 = GameObject.Find("txtStatTotal").GetComponent<Text>();
				l1.text = nUsers.ToString();
				l1 = GameObject.Find("txtStatDays").GetComponent<Text>();
				l1.text = ovuser.ToString();
				l1 = GameObject.Find("txtStatAvg").GetComponent<Text>();
				if ( ( 0 == ovuser ) || ( 0 == nUsers ) )
				{
					l1.text = "0";
				} else {
					l1.text = ((float)nUsers / (float)ovuser).ToString("F1");
				}
			}
		}

		rs1 = globals.sReportingServer + "/report/excount/" + globals.sSettingsLicCode.Substring(0,20) + "/" + globals.ToUnixTime(create).ToString() + "/" + globals.ToUnixTime(enddate).ToString() + "/" + sWhat + "/" + sDepartment;
		UnityWebRequest wwwb = UnityWebRequest.Get(rs1);
		yield return wwwb.Send();
		
		if (wwwb.isNetworkError || wwwb.isHttpError) {
			UnityEngine.Debug.Log (wwwb.error);
			l1 = GameObject.Find("txtStatTotal").GetComponent<Text>();
			l1.text = "ER:3";
			l1 = GameObject.Find("txtStatDays").GetComponent<Text>();
			l1.text = "???";
			l1 = GameObject.Find("txtStatAvg").GetComponent<Text>();
			l1.text = "???";
			l1 = GameObject.Find("txtStatTotal").GetComponent<Text>();
			l1.text = "???";
			yield break;
		} else {
			string r2x = wwwb.downloadHandler.text;
			UnityEngine.Debug.Log (r2x );
			string[] r2s;
			if ( "NO_DATA" != r2x )
			{
				r2s = wwwb.downloadHandler.text.Split(',');
			} else {
				yield break;
			}
			Dictionary<string, string> pairs = new Dictionary<string , string>();
			for ( r1 = 0; r1 < r2s.Length; r1++)
			{
				string[] r3x = r2s[r1].Split(':');
				if ( 2 == r3x.Length )
				{
					pairs.Add( r3x[0], r3x[1] );
				}
			}
			create = ParseDate(sBegin + " 00:00:01");
			enddate = ParseDate(sEnd + " 23:59:59");
			r1 = 0;
			r2 = 0;
			string sT1;
			
			while( ( create <= enddate ) && ( r1 < 52 ) ) 
			{
				if ( "week" == sWhat )
				{
					int weekNumber = GetWeekNumber(create);
					sT1 = create.ToString("yyyy-" + weekNumber.ToString() );
				} else {
					sT1 = create.ToString ("yyyy-MM-dd");
				}
				if ( true == pairs.ContainsKey(sT1) )
				{
					r2 = int.Parse( pairs[sT1] );
				} else {
					r2 = 0;
				}
				iValues[r1] = r2;
				if ( r2 > fmax )
				{
					fmax = r2;
				}
				BarLabels[r1].text = create.Day.ToString() + "\n" + create.Month.ToString();
				r1++;
				if ( "week" == sWhat )
				{
					create = create.AddDays(7);
				} else {
					create = create.AddDays(1);
				}
			}
			if ( 0 != fmax )
			{
				r3 = r1;
				for ( r1 = 0; r1 < r3; r1++)
				{
					float fPercent;
					Bars[r1].gameObject.SetActive(true);
					BarLabels[r1].gameObject.SetActive(true);
					if ( 0 == fmax )
					{
						fPercent = 0;
					} else {
						fPercent = (float)iValues[r1]/(float)fmax;
					}
					Bars[r1].rectTransform.localScale = new Vector3 (1,fPercent,1);
				}
			}

		}

		float fratemax = fmax;
		l1 = GameObject.Find("labStat1").GetComponent<Text>();
		l1.text = fratemax.ToString("F1");
		l1 = GameObject.Find("labStat2").GetComponent<Text>();
		l1.text = (fratemax*0.75f).ToString("F1");
		l1 = GameObject.Find("labStat3").GetComponent<Text>();
		l1.text = (fratemax*0.5f).ToString("F1");
		l1 = GameObject.Find("labStat4").GetComponent<Text>();
		l1.text = (fratemax*0.25f).ToString("F1");
	}

	public void GetPersonalReport()
	{
		globals.bStatCompany = false;
		Search();
	}

	float fOwnDelay = 0;

	void Update() 
	{
		if ( ( 5 == globals.iProgramState ) && ( false == globals.bFirstQueryDone) )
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

		if (( Time.time >= fOwnDelay ) && ( 0 != fOwnDelay ) )
		{
			fOwnDelay = 0;
			Search();
		}

	}
}
