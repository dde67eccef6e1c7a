/*
 * Builds a pool of up to 20 ids and shows one entry at a time as an upper-cased name and a sprite
 * loaded from Resources. The ids come either from globals.iFavourites or from a shuffle of
 * globals.iRandomPool. Randomize fills the pool and sets the cursor. Next and Prev move the cursor
 * with wrap-around and redraw. StartVideo copies the current id to globals.iSelectedVideo. Update
 * reruns Randomize and redraws whenever globals.bRandomize is set, then clears the flag.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class start_now : MonoBehaviour {
	public Image ExImage;
	public Text txtSelected;
	public dbUser db;

	/// <summary>
	/// iPoolSize counts the filled slots and iPoolPos is the cursor into them.
	/// </summary>
	private int[] iPool = new int[20];
	private int iPoolPos;
	private int iPoolSize;

	public List <Color> myColor = new List <Color> ();

	void Start()
	{
		Randomize();
	}

	void Update(){
		if (true == globals.bRandomize){
			Randomize();
			ShowSelected();
			globals.bRandomize = false;
		}
	}

	public void Randomize()
	{
		int i = 0;
		int iPick = 0;
		List<int> liFresh = new List<int> ();
		List<int> liRecent = new List<int>();
		// Favourites mode needs iRandomSettings 1 and at least three favourites; otherwise the
		// random pool is used. The cursor resumes at globals.iRandomPos, reset to 0 when it is
		// past the end.
		if (( 1 == globals.iRandomSettings ) && ( globals.iFavCount >= 3 ))
		{
			for ( i = 0; i < globals.iFavCount; i++)
			{
				iPool[i] = globals.iFavourites[i];
			}
			iPoolSize = globals.iFavCount;
			if ( globals.iRandomPos >= globals.iFavCount )
			{
				globals.iRandomPos = 0;
			}
			globals.bSettingsNeedSave = true;
			iPoolPos = globals.iRandomPos;
			return;
		}

		for ( i = 0; i < globals.iRandomPoolSize; i++) 
		{
			int id = globals.iRandomPool[i];
			int iDeep = 0;
			// Look-back depth passed to CheckExHistory: a pool of 3 gives 2, a pool of 5 or more
			// gives 6.
			if ( globals.iRandomPoolSize < 5 )
			{
				iDeep = globals.iRandomPoolSize - 1;
			} 
			else 
			{
				iDeep = 6;
			}
			// A true result files the id as fresh and a false result files it as recent.
			if ( true == db.CheckExHistory( id, iDeep ) )
			{
				liFresh.Add( globals.iRandomPool[i] );
			} 
			else 
			{
				liRecent.Add( globals.iRandomPool[i] );
			}
		}

		// Fresh ids are shuffled into the front. Because i carries over, the second loop appends
		// shuffled recent ids after them. For example, 3 fresh and 4 recent ids fill slots 0-2 and
		// 3-6, giving iPoolSize 7.
		for ( i = 0; i < 20; i++)
		{
			if ( 0 == liFresh.Count )
			{
				break;
			}
			iPick = UnityEngine.Random.Range( 0, liFresh.Count );
			iPool[i] = liFresh[iPick];
			liFresh.RemoveAt(iPick);
		}

		for (; i < 20; i++)
		{
			if ( 0 == liRecent.Count )
			{
				break;
			}
			iPick = UnityEngine.Random.Range( 0, liRecent.Count );
			iPool[i] = liRecent[iPick];
			liRecent.RemoveAt(iPick);
		}
		iPoolSize = i;
		iPoolPos = 0;
	}

	void ShowSelected()
	{
		int iVideo = iPool [iPoolPos];
		// An id of 0 counts as an empty slot and leaves the display unchanged.
		if (iVideo == 0)
			return;
		txtSelected.text = globals.sNames [iVideo].ToUpper ();
		ExImage.sprite = Resources.Load ("ExImages/" + iVideo.ToString () + "_296x296", typeof(Sprite)) as Sprite;
	}

	public void Next()
	{
		iPoolPos++;
		if ( iPoolSize == iPoolPos )
		{
			iPoolPos = 0;
		}
		ShowSelected ();
	}

	public void Prev()
	{
		iPoolPos--;
		if ( -1 == iPoolPos )
		{
			iPoolPos = iPoolSize - 1;
		}
		ShowSelected ();
	}

	public void StartVideo()
	{
		globals.iSelectedVideo = iPool[iPoolPos];
	}

}
