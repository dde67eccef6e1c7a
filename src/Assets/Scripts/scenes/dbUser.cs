/*
 * Keeps the app's settings and view log in a SimpleSQL database and reports views to a server.
 * Start loads settings into globals, migrating the table layout when the select fails, logs a
 * startup row and launches the Upload coroutine; Update writes settings back whenever
 * globals.bSettingsNeedSave is raised. LogView appends views and copies the database file after
 * each insert. The Query methods, CheckExHistory and GetUploadData read those views back, and
 * Upload sends the ones newer than the server's last view as JSON, then repeats hourly.
 */
using UnityEngine;
using System.Collections;
using SimpleSQL;
using System.IO;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.Text;
using UnityEngine.SceneManagement;



public class dbUser : MonoBehaviour {


	public SimpleSQLManager dbManager;
	
	/// <summary>
	/// Colon-joins the first iFavCount favourites, so 4 and 11 give "4:11" and no favourites give
	/// an empty string.
	/// </summary>
	string FavStringMake()
	{
		int i = 0;
		string sRetval = "";
		
		for (i = 0; i < globals.iFavCount; i++)
		{
			if ( "" != sRetval){
				sRetval = sRetval + ":";
			}
			sRetval = sRetval + globals.iFavourites[i].ToString();
		}
		
		
		return sRetval;
		
	}

	/// <summary>
	/// Adds the timing_start, timing_end and timing_mask columns with starting values. Each ALTER
	/// has its own try, so a failure such as an existing column is logged and the other blocks
	/// still run; when an ALTER fails, the UPDATE after it in the same block is skipped.
	/// </summary>
	public void MigrateDb()
	{
		try
		{
			dbManager.QueryGeneric("ALTER TABLE tbl_settings ADD COLUMN timing_start"); 
			dbManager.QueryGeneric("update tbl_settings set timing_start = '" + "8.00" + "' "); 
		}
		catch (System.Exception err){
			print(err.ToString());
		}

		try
		{
			dbManager.QueryGeneric("ALTER TABLE tbl_settings ADD COLUMN timing_end"); 
			dbManager.QueryGeneric("update tbl_settings set timing_end = '" + "17.00" + "' "); 
		}
		catch (System.Exception err){
			print(err.ToString());
		}
		
		try
		{
			dbManager.QueryGeneric("ALTER TABLE tbl_settings ADD COLUMN timing_mask INTEGER"); 
			dbManager.QueryGeneric("update tbl_settings set timing_mask = 31"); 
		}
		catch (System.Exception err){
			print(err.ToString());
		}

	}

	/// <summary>
	/// Remaps the group bit mask and saves it. Bits 1, 2, 4, 32, 64 and 128 stay put, 8 and 16
	/// swap, 256 or 512 map to 2048, 1024 moves to 4096 and 2048 to 8192; any other bit is dropped.
	/// For example, 9 (1+8) becomes 17 (1+16), and 768 (256+512) becomes 2048.
	/// </summary>
	public void MigrateDb2()
	{
		int iNewGrp=0;

		if ( (globals.iSettingsRandomGroups & 1) > 0 ){
			iNewGrp ++; 
		}
		if ( (globals.iSettingsRandomGroups & 2) > 0 ){
			iNewGrp = iNewGrp + 2; 
		}
		if ( (globals.iSettingsRandomGroups & 4) > 0 ){
			iNewGrp = iNewGrp + 4; 
		}
		if ( (globals.iSettingsRandomGroups & 8) > 0 ){
			iNewGrp = iNewGrp + 16; 
		}
		if ( (globals.iSettingsRandomGroups & 16) > 0 ){
			iNewGrp = iNewGrp + 8; 
		}
		if ( (globals.iSettingsRandomGroups & 32) > 0 ){
			iNewGrp = iNewGrp + 32; 
		}
		if ( (globals.iSettingsRandomGroups & 64) > 0 ){
			iNewGrp = iNewGrp + 64; 
		}
		if ( (globals.iSettingsRandomGroups & 128) > 0 ){
			iNewGrp = iNewGrp + 128; 
		}
		if ( (globals.iSettingsRandomGroups & 256) > 0  || (globals.iSettingsRandomGroups & 512) > 0){
			iNewGrp = iNewGrp + 2048; 
		}
		if ( (globals.iSettingsRandomGroups & 1024) > 0 ){
			iNewGrp = iNewGrp + 4096; 
		}
		if ( (globals.iSettingsRandomGroups & 2048) > 0 ){
			iNewGrp = iNewGrp + 8192; 
		}

		globals.iSettingsRandomGroups = iNewGrp;

		string sSql = "";


		sSql = "UPDATE tbl_settings set "; 
		sSql = sSql + "groups = " + globals.iSettingsRandomGroups.ToString();

		dbManager.QueryGeneric (sSql); 
		
	}


	public void LoadSettings()
	{
		string sFavs = "";

		SimpleDataTable dataTable;

		bool bDoMigration = false;

		string sSql = "select lic, userkey, timing, groups, favourites, owntime1, owntime2, owntime3, owntime4, owntime5, owntime6, owntime7, owntime8, owntimes, firsttime, language, random, volume, pgmstate, randompos, timing_start, timing_end, timing_mask from tbl_settings";

		// A failing select, such as one naming a timing column the table lacks, triggers MigrateDb
		// and one retry; if the retry also fails, its exception propagates. bDoMigration records
		// that the migration ran.
		try {
			dataTable = dbManager.QueryGeneric(sSql); 
		}
		catch (System.Exception err){
			print(err.ToString());
			MigrateDb();
			dataTable = dbManager.QueryGeneric(sSql); 
			bDoMigration = true;
		}
		
		globals.srt_subtitles = new string[100];
		globals.srt_begin = new int[100];
		globals.srt_end = new int[100];

		
		// Each row overwrites the globals and the last row wins; with no rows nothing here
		// changes.
		foreach (SimpleDataRow row in dataTable.rows)
		{
			
			string sLic = row["lic"].ToString();
			if ( "nolic" != sLic){
				globals.sSettingsLicCode = sLic;
			}
			globals.sSettingsUserCode = row["userkey"].ToString();
			
			// The (int) casts unbox the column values and throw unless those values are ints.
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
			globals.sSettingsTimingBegin = row["timing_start"].ToString();
			globals.sSettingsTimingEnd = row["timing_end"].ToString();
			globals.iSettingsDayMask = (int)row["timing_mask"];
			
		} // foreach
		
		// Non-empty favourites are parsed into iFavourites from slot 0, so "4:11" sets slots 0 and
		// 1 and sets iFavCount to 2; an empty string leaves them alone.
		if ( "" != sFavs ){
			string[] bits = sFavs.Split(':');
			globals.iFavCount = 0;
			foreach ( string s in bits ){
				globals.iFavourites[globals.iFavCount] = int.Parse(s);
				globals.iFavCount++;
				
			}
		}
		
		// A blank or "nokey" key is replaced by a generated ID, which is stored by the next
		// SaveSettings.
		if ("" == globals.sSettingsUserCode || "nokey" == globals.sSettingsUserCode ) {
			globals.sSettingsUserCode = globals.GetUniqueID ();
		}
		
		// MigrateDb2 runs after the loop because it remaps the groups value just read from the
		// row.
		if ( bDoMigration ){
			MigrateDb2();
		}


		globals.bSettingsNeedLoad = true;
		
	}
	
	public void SaveSettings()
	{
		string sSql = "";
		string favs = FavStringMake();
		// The ? placeholders bind in order to lic, userkey, owntime1 to owntime8, favourites,
		// timing_start and timing_end, thirteen values matching the argument list, and the numbers
		// are concatenated in. With no WHERE clause every row is updated, and firsttime is reset
		// to 0 on each save.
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
		sSql = sSql + ", timing_start = ?"; 
		sSql = sSql + ", timing_end = ?"; 
		sSql = sSql + ", timing_mask = " + globals.iSettingsDayMask.ToString(); 
		sSql = sSql + ", firsttime = 0";

		dbManager.QueryGeneric (sSql, globals.sSettingsLicCode, globals.sSettingsUserCode,
			globals.sSettingsOwnTime1, globals.sSettingsOwnTime2, globals.sSettingsOwnTime3, globals.sSettingsOwnTime4,
			globals.sSettingsOwnTime5, globals.sSettingsOwnTime6, globals.sSettingsOwnTime7, globals.sSettingsOwnTime8,
			favs, globals.sSettingsTimingBegin, globals.sSettingsTimingEnd); 
	}


	public void LogView(int iVideo, int iStatus)
	{
		string sSql = "";
		
		// The timestamp is Unix epoch seconds from SQLite's strftime.
		sSql = "INSERT INTO tbl_views(timestamp, video, status) VALUES(strftime('%s','now'), " + iVideo.ToString() + ", " + iStatus.ToString() + ")"; 
		
		dbManager.QueryGeneric (sSql);  

		// The connection is released before user.db is copied over user2.db, and Initialize
		// reopens it for the queries that follow.
		dbManager.Close();

		File.Copy(Application.persistentDataPath + "/user.db", Application.persistentDataPath + "/user2.db", true);

		dbManager.Initialize (true);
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
	/// Counts status-1 views strictly inside the range, so lBegin 100 and lEnd 200 cover 101 to
	/// 199; returns 0 when no row comes back.
	/// </summary>
	public int QueryCount(long lBegin, long lEnd)
	{
		string sSql = "";
		int iRetval = 0;

		sSql = "select count(*) as exCount from tbl_views WHERE timestamp>" + lBegin.ToString()  + " AND timestamp<" + lEnd.ToString() + "  and status=1";
		
		SimpleDataTable dataTable = dbManager.QueryGeneric(sSql); 
		foreach (SimpleDataRow row in dataTable.rows) { 
			iRetval = (int)row["exCount"];
		}

		return iRetval;

	}

	
	/// <summary>
	/// Counts distinct userkey values under the same range and status filter.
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
	/// Counts the distinct UTC calendar dates that have a status-1 view in the range.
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

		// Sets nextview on every settings row.
		sSql = "UPDATE tbl_settings SET nextview = " + lNextView.ToString();
		
		dbManager.QueryGeneric(sSql);

	}

	/// <summary>
	/// Returns false if iVideo is among the iDeep newest status-1 views, and true otherwise,
	/// including for an empty log. With videos 5, 9 and 2 newest first and iDeep 2, video 9 gives
	/// false.
	/// </summary>
	public bool CheckExHistory(int iVideo, int iDeep)
	{
		string sSql = "";		
		sSql = "select video from tbl_views where status = 1 order by timestamp desc limit " + iDeep.ToString();

		SimpleDataTable dataTable = dbManager.QueryGeneric(sSql);

		print(0);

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
		// Saves on a pending request unless the program is in the language state or saving is
		// disabled. The flag is cleared only after SaveSettings returns, so a save that throws is
		// tried again on the next frame.
		if ( globals.bSettingsNeedSave && globals.iProgramState != (int)globals.programState.language && !globals.bSaveDisable ){
			SaveSettings();
			globals.bSettingsNeedSave = false;
		}
	}


	/// <summary>
	/// Builds a JSON array of status-1 views newer than lBegin, oldest first, with one object per
	/// line; a view at 1700 of video 4 gives {"ts":1700,"v":4,"s":1}. With no rows, the brackets
	/// surround an empty line.
	/// </summary>
	public string GetUploadData(long lBegin)
	{
		// get data
		string sSql = "";
		string sRetval = "";
		string sRow = "";
		
		sSql = "select timestamp, video, status from tbl_views WHERE timestamp>" + lBegin.ToString()  + " AND status=1 ORDER BY timestamp";
		
		Debug.Log(sSql);
		
		SimpleDataTable dataTable = dbManager.QueryGeneric(sSql); 
		foreach (SimpleDataRow row in dataTable.rows) { 
			
			if ("" != sRetval){ sRetval = sRetval + ",\n"; }

			sRow = "{\"ts\":" + row["timestamp"].ToString() + ",";
			sRow = sRow +  "\"v\":" + row["video"].ToString() + ",";
			sRow = sRow +  "\"s\":" + row["status"].ToString() + "}";
			sRetval  = sRetval + sRow;
			
		}
		
		sRetval = "[\n" + sRetval + "\n]";
		
		
		return sRetval;
		
	}

	bool IsReportingActive()
	{
		// In standalone mode reporting is active when GetRegKeyLM("reportserver") returns text;
		// otherwise it is active when the Reporting PlayerPref is non-empty.
		if ( globals.bStandalone ){
			string sReport = globals.GetRegKeyLM("reportserver");
			if ("" != sReport)
				return true;
		}else{
			if ( ""  != PlayerPrefs.GetString("Reporting", "") ){
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// After a 5-second delay, each pass waits 10 seconds. It then sleeps an hour if reporting is
	/// off, or asks the server for its last view and uploads newer ones. A failed GET or a reply
	/// not starting with OK retries on the next 10-second pass; after a successful GET the loop
	/// waits an hour whether or not the upload worked.
	/// </summary>
	IEnumerator Upload() 
	{
		string sData = "";
		string url = "";
		int i_last_view = 0;
		
		
		yield return new WaitForSeconds(5.0f);
		
		while (true) {
			
			
			yield return new WaitForSeconds(10.0f);
			
			if ( !IsReportingActive() ){
				yield return new WaitForSeconds(3600.0f);
			}else{
				string sDept = globals.sDepartment;
				if ("" == globals.sDepartment ){
					sDept = "-";
				}else{
					sDept = globals.sDepartment;
				}
				// The license code is cut to its first 20 characters, so it must be at least that
				// long or Substring throws; an empty department is sent as "-".
				url = globals.sReportingServer +  "/get_ref/" + 	
					globals.sSettingsLicCode.Substring(0, 20) + "/" + 
						globals.GetUserKey() + "/" + 
							globals.sSettingsUserCode + "/" + 
								sDept;
							
				Debug.Log("lastid:" + globals.sReportingServer);              
				
				
				UnityWebRequest www = UnityWebRequest.Get(url);
				
				yield return www.SendWebRequest(); 
				
				if (www.isNetworkError || www.isHttpError ) {
					Debug.Log(www.error);
				}else {
					
					
					string sMsg = www.downloadHandler.text;
					if ( sMsg.StartsWith("OK", System.StringComparison.Ordinal) ){
						Debug.Log("LastView succeed:" + sMsg);
						// The text after the first three characters is read as the last view, so
						// "OK 1712" gives 1712; if it can't be parsed, TryParse leaves 0 and every
						// logged status-1 view is sent.
						int.TryParse(sMsg.Length > 3 ? sMsg.Substring(3) : "", out i_last_view); 
						Debug.Log("iLastview:" + i_last_view.ToString());              
					}else{
						Debug.Log("LastView failed!:" + sMsg);
						continue;
					}
					
					
					// get uoplaod data
					sData = GetUploadData(i_last_view);
					
					
					url = globals.sReportingServer +  "/upload/" + globals.sSettingsUserCode;
					Debug.Log("reporting server:" + url);        
					
					
					if ( url.Length > 10 ){
						WWWForm form = new WWWForm();
						
						form.AddField("data", sData);
						www = UnityWebRequest.Post(url, form);
						
						yield return www.SendWebRequest(); 
						
						if (www.isNetworkError || www.isHttpError ) {
							Debug.Log(www.error);
						}else {
							
							
							string sMsg2 = www.downloadHandler.text;
							
							// Only an exact "OK" reply stores globals.GetEpoch() under the
							// ReportUpload PlayerPref.
							if ( "OK" == sMsg2 ){
								Debug.Log("Form upload complete!:" + sMsg2);
								PlayerPrefs.SetInt("ReportUpload", globals.GetEpoch());
							}else{
								Debug.Log("Upload failed!:" + sMsg2);
								
							}
							
						}
					}
					yield return new WaitForSeconds(3600.0f);
					
				}// if succeed get last id
				
			} //if active
		} // while
		
	}
	
	// Use this for initialization
	void Start ()
	{
		// Both department values default to "-" when PlayerPrefs holds nothing.
		globals.sDepartments = PlayerPrefs.GetString("Departments", "-");
		globals.sDepartment= PlayerPrefs.GetString("Department", "-");

		// Settings load first. LogView(0, 3) then adds a status-3 row that the status-1 queries
		// and uploads leave out, and the upload loop starts last.
		LoadSettings();

		LogView(0, 3);

		StartCoroutine(Upload());
		
	
	}	
	
	

}
