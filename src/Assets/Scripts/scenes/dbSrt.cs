/*
 * Loads the subtitle lines for the current language and selected video into the global subtitle
 * arrays in rowid order, and stores the number read in globals.iSubtitleRows.
 */
using UnityEngine;
using SimpleSQL;
using UnityEngine.UI;

public class dbSrt : MonoBehaviour {


	public SimpleSQLManager dbManager;
	public Text outputText; 

	public void LoadSrt()
	{
		
		int i = 0; 
		
		SimpleDataTable dataTable = dbManager.QueryGeneric("select video, language, rowid, begin_time, end_time, subtitle from tbl_srt where language = " +  globals.iSettingsLanguage.ToString() + " and video = " + globals.iSelectedVideo.ToString() + " order by rowid"); 
		
		print (i);

		globals.srt_subtitles = new string[200];
		globals.srt_begin = new int[200];
		globals.srt_end = new int[200];
	
		// Each row fills index i of all three arrays, which keeps them aligned; the arrays hold
		// 200 entries, so a video can have at most 200 lines.
		foreach (SimpleDataRow row in dataTable.rows) { 
		
			globals.srt_subtitles[i] = row["subtitle"].ToString();
			globals.srt_begin[i] = (int)row["begin_time"];
			globals.srt_end[i] = (int)row["end_time"];
			i ++;
			
		} 

		globals.iSubtitleRows = i;

	}


}
