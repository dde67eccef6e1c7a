/*
 * Wraps a SimpleSQL database holding a settings table and a view log. LoadSettings copies the
 * settings row into globals and SaveSettings writes them back, with favourites carried as a
 * colon-joined string that FavStringMake builds and LoadSettings splits. LogView appends a
 * timestamped view row, and the Query methods and CheckExHistory read that log back by time range
 * or recency. Init and Close open and release the connection held by dbManager.
 */
using UnityEngine;
using SimpleSQL;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;



public class dbCompany : MonoBehaviour {


	public SimpleSQLManager dbManager;

	/// <summary>
	/// Joins the first iFavCount favourites with colons, so 3, 7 and 12 become "3:7:12"; with
	/// iFavCount 0 it returns an empty string.
	/// </summary>
	string FavStringMake()
	{
		int i = 0;
		string sRetval = "";
		
		for (i = 0; i < globals.iFavCount; i++)
		{
			// The separator is added only after something has been written, so the result has no
			// leading colon.
			if ( "" != sRetval){
				sRetval = sRetval + ":";
			}
			sRetval = sRetval + globals.iFavourites[i].ToString();
		}
		
		
		return sRetval;
		
	}

	public void LoadSettings()
	{
		string sFavs = "";
		
		// If several rows come back, each overwrites the globals in turn and the last row wins;
		// with no rows the globals keep their values and sFavs stays empty.
		SimpleDataTable dataTable = dbManager.QueryGeneric("select lic, userkey, timing, groups, favourites, owntime1, owntime2, owntime3, owntime4, owntime5, owntime6, owntime7, owntime8, owntimes, firsttime, language, random, volume, pgmstate, randompos from tbl_settings"); 
		
		// Fresh 100-entry subtitle arrays replace any subtitles already loaded.
		globals.srt_subtitles = new string[100];
		globals.srt_begin = new int[100];
		globals.srt_end = new int[100];

		
		foreach (SimpleDataRow row in dataTable.rows)
		{
			
			string sLic = row["lic"].ToString();
			// A stored "nolic" leaves the license code already in globals untouched.
			if ( "nolic" != sLic){
				globals.sSettingsLicCode = sLic;
			}
			globals.sSettingsUserCode = row["userkey"].ToString();
			
			// These casts unbox the column values, so each column must come back as an int or the
			// cast throws.
			globals.iSettingsLanguage =	(int)row["language"];
			globals.iSettingsRandomGroups =	(int)row["groups"];
			globals.iSettingsTiming =	(int)row["timing"];
			globals.sSettingsOwnTime1 = row["owntime1"].ToString();
			globals.sSettingsOwnTime2 = row["owntime2"].ToString();
			globals.sSettingsOwnTime3 = row["owntime3"].ToString();
			globals.sSettingsOwnTime4 = row["owntime4"].ToString();
			globals.sSettingsOwnTime5 = row["owntime5"].ToString();
			globals.sSettingsOwnTime6 = row["owntime6"].ToString();
			globals.sSettingsOwnTime7 = row["owntime7"].ToString();
			globals.sSettingsOwnTime8 = row["owntime8"].ToString();

			sFavs = row["favourites"].ToString();

			globals.iRandomSettings = (int)row["random"];
			globals.iSettingsTimingOwn = (int)row["owntimes"];
			globals.iFirstTime = (int)row["firsttime"];
			globals.iVolume = (int)row["volume"];
			globals.iPgmState = (int)row["pgmstate"];
			globals.iRandomPos = (int)row["randompos"];

			
		} // foreach

		// An empty string skips parsing and leaves iFavCount as it was; "3:7" fills slots 0 and 1
		// and sets iFavCount to 2, and int.Parse throws on a piece that isn't a number.
		if ( "" != sFavs ){
			string[] bits = sFavs.Split(':');
			globals.iFavCount = 0;
			foreach ( string s in bits ){
				globals.iFavourites[globals.iFavCount] = int.Parse(s);
				globals.iFavCount++;
				
			}
		}
		
		// A blank or "nokey" user key is replaced by a generated ID, which reaches the table only
		// on the next SaveSettings.
		if ("" == globals.sSettingsUserCode || "nokey" == globals.sSettingsUserCode ) {
			globals.sSettingsUserCode = globals.GetUniqueID ();
		}
			

		globals.bSettingsNeedLoad = true;
		
	}
	
	public void SaveSettings()
	{
		string sSql = "";
		string favs = FavStringMake();
		// The ? placeholders bind in order to lic, userkey, owntime1 to owntime8 and favourites,
		// eleven values matching the argument list; numbers are concatenated into the text. With
		// no WHERE clause every row of tbl_settings is updated.
		sSql = "UPDATE tbl_settings set lic = ?";
		sSql = sSql + ", userkey = ?";
		sSql = sSql + ", language = " + globals.iSettingsLanguage.ToString();
		sSql = sSql + ", groups = " + globals.iSettingsRandomGroups.ToString();
		sSql = sSql + ", timing = " + globals.iSettingsTiming.ToString();
		sSql = sSql + ", owntimes = " + globals.iSettingsTimingOwn.ToString();
		sSql = sSql + ", owntime1 = ?";
		sSql = sSql + ", owntime2 = ?";
		sSql = sSql + ", owntime3 = ?";
		sSql = sSql + ", owntime4 = ?";
		sSql = sSql + ", owntime5 = ?";
		sSql = sSql + ", owntime6 = ?";
		sSql = sSql + ", owntime7 = ?";
		sSql = sSql + ", owntime8 = ?";
		sSql = sSql + ", favourites = ?";
		sSql = sSql + ", random = " + globals.iRandomSettings.ToString();
		sSql = sSql + ", owntimes = " + globals.iSettingsTimingOwn.ToString();
		sSql = sSql + ", volume = " + globals.iVolume.ToString();
		sSql = sSql + ", pgmstate = " + globals.iPgmState.ToString(); 
		sSql = sSql + ", randompos = " + globals.iRandomPos.ToString(); 
		
		// Each save resets firsttime to 0.
		sSql = sSql + ", firsttime = 0";

		dbManager.QueryGeneric (sSql, globals.sSettingsLicCode, globals.sSettingsUserCode,
			globals.sSettingsOwnTime1, globals.sSettingsOwnTime2, globals.sSettingsOwnTime3, globals.sSettingsOwnTime4,
			globals.sSettingsOwnTime5, globals.sSettingsOwnTime6, globals.sSettingsOwnTime7, globals.sSettingsOwnTime8,
			favs); 
	}


	public void LogView(int iVideo, int iStatus)
	{
		string sSql = "";
		
		// strftime('%s','now') stores the current time as Unix epoch seconds, the unit the range
		// queries compare against.
		sSql = "INSERT INTO tbl_views(timestamp, video, status) VALUES(strftime('%s','now'), " + iVideo.ToString() + ", " + iStatus.ToString() + ")"; 
		
		dbManager.QueryGeneric (sSql);  
		
	}


	public void Close()
	{
		dbManager.Close();
	}

	public void Init()
	{
		dbManager.Initialize (true);
	}


	/// <summary>
	/// Counts status-1 views with timestamps strictly between the bounds, so lBegin 100 and lEnd
	/// 200 match 101 to 199; returns 0 if no row comes back.
	/// </summary>
	public int QueryCount(long lBegin, long lEnd)
	{
		string sSql = "";
		int iRetval = 0;

		sSql = "select count(*) as exCount from tbl_views WHERE timestamp>" + lBegin.ToString()  + " AND timestamp<" + lEnd.ToString() + "  and status=1";
		
		print(sSql);
		
		SimpleDataTable dataTable = dbManager.QueryGeneric(sSql); 
		foreach (SimpleDataRow row in dataTable.rows) { 
			iRetval = (int)row["exCount"];
		}

		return iRetval;

	}

	
	/// <summary>
	/// Uses the same range and status filter as QueryCount but counts distinct userkey values.
	/// </summary>
	public int QueryUserCount(long lBegin, long lEnd)
	{
		string sSql = "";
		int iRetval = 0;
		
		sSql = "select count(distinct userkey) as usercount from tbl_views WHERE timestamp>" + lBegin.ToString()  + " AND timestamp<" + lEnd.ToString() + "  and status=1";

		
		SimpleDataTable dataTable = dbManager.QueryGeneric(sSql); 
		foreach (SimpleDataRow row in dataTable.rows) { 
			iRetval = (int)row["usercount"];
		}
		
		return iRetval;
		
	}


	/// <summary>
	/// Counts the distinct calendar dates, in UTC because of date(timestamp,'unixepoch'), that have
	/// at least one status-1 view in the range.
	/// </summary>
	public int QueryTotalDays(long lBegin, long lEnd)
	{
		string sSql = "";
		int iRetval = 0;
		
		sSql = "select count(*) as days from (select distinct  strftime('%Y-%m-%d',date(timestamp,'unixepoch')) from tbl_views WHERE timestamp>" + lBegin.ToString()  + " AND timestamp<" + lEnd.ToString() + "  and status=1)";
		
		SimpleDataTable dataTable = dbManager.QueryGeneric(sSql); 
		foreach (SimpleDataRow row in dataTable.rows) { 
			iRetval = (int)row["days"];
		}
		
		return iRetval;
		
	}


	public int QueryTotalCount(long lBegin, long lEnd)
	{
		string sSql = "";
		int iRetval = 0;
		
		sSql = "select count(*) as excount from tbl_views WHERE timestamp>" + lBegin.ToString()  + " AND timestamp<" + lEnd.ToString() + "  and status=1";
		
		SimpleDataTable dataTable = dbManager.QueryGeneric(sSql); 
		foreach (SimpleDataRow row in dataTable.rows) { 
			iRetval = (int)row["excount"];
		}
		
		return iRetval;
		
	}

	public void NextViewSet(long lNextView)
	{
		string sSql = "";

		// Writes nextview into every settings row.
		sSql = "UPDATE tbl_settings SET nextview = " + lNextView.ToString();
		
		dbManager.QueryGeneric(sSql);

	}

	/// <summary>
	/// Returns false when iVideo is among the iDeep most recent status-1 views, and true otherwise,
	/// including for an empty log. With videos 5, 9 and 2 newest first and iDeep 2, video 9 gives
	/// false and video 2 gives true.
	/// </summary>
	public bool CheckExHistory(int iVideo, int iDeep)
	{
		string sSql = "";		
		sSql = "select video from tbl_views where status = 1 order by timestamp desc limit " + iDeep.ToString();

		SimpleDataTable dataTable = dbManager.QueryGeneric(sSql);

		print(0);

		// Also replaces the subtitle arrays with empty 100-entry ones, as LoadSettings does.
		globals.srt_subtitles = new string[100];
		globals.srt_begin = new int[100];
		globals.srt_end = new int[100];
		
		foreach (SimpleDataRow row in dataTable.rows) { 
			if (iVideo == (int)row["video"]){
				return false;
			}
		}
		
		
		return true;

	}

	void Update()
	{
	}


	// Use this for initialization
	void Start ()
	{
	


	
	}
	


}
