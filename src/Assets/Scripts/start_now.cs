using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class start_now : MonoBehaviour {
	public Image ExImage;
	public Text txtSelected;
	public dbUser db;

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
		int r1 = 0;
		int r2 = 0;
		List<int> li1 = new List<int> ();
		List<int> li2 = new List<int>();
		if (( 1 == globals.iRandomSettings ) && ( globals.iFavCount >= 3 ))
		{
			for ( r1 = 0; r1 < globals.iFavCount; r1++)
			{
				iPool[r1] = globals.iFavourites[r1];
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

		for ( r1 = 0; r1 < globals.iRandomPoolSize; r1++) 
		{
			int id = globals.iRandomPool[r1];
			int maxb = 0;
			if ( globals.iRandomPoolSize < 5 )
			{
				maxb = globals.iRandomPoolSize - 1;
			} 
			else 
			{
				maxb = 6;
			}
			if ( true == db.CheckExHistory( id, maxb ) )
			{
				li1.Add( globals.iRandomPool[r1] );
			} 
			else 
			{
				li2.Add( globals.iRandomPool[r1] );
			}
		}

		for ( r1 = 0; r1 < 20; r1++)
		{
			if ( 0 == li1.Count )
			{
				break;
			}
			r2 = UnityEngine.Random.Range( 0, li1.Count );
			iPool[r1] = li1[r2];
			li1.RemoveAt(r2);
		}

		for (; r1 < 20; r1++)
		{
			if ( 0 == li2.Count )
			{
				break;
			}
			r2 = UnityEngine.Random.Range( 0, li2.Count );
			iPool[r1] = li2[r2];
			li2.RemoveAt(r2);
		}
		iPoolSize = r1;
		iPoolPos = 0;
	}

	void ShowSelected()
	{
		int r1 = iPool [iPoolPos];
		if (r1 == 0)
			return;
		txtSelected.text = globals.sNames [r1].ToUpper ();
		ExImage.sprite = Resources.Load ("ExImages/" + r1.ToString () + "_296x296", typeof(Sprite)) as Sprite;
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
