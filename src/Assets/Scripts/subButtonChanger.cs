using UnityEngine;
using UnityEngine.UI;

public class subButtonChanger : MonoBehaviour
{

	bool bInit=true;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

		// Swaps the sprite only when the toggle changes; bInit forces the first frame to set it.
		if(bPrev!=toggle.isOn || bInit)
		{
			if(toggle.isOn)
			{
				myButton.sprite=firstImage;
			}
			else
			{
				myButton.sprite = secondImage;
			}
		}

		bPrev=toggle.isOn;
		if(bInit)
			bInit=false;
	}

	bool bPrev;
	
	public Toggle toggle;
	public Image myButton;
	public Sprite firstImage;	
	public Sprite secondImage;	
}
