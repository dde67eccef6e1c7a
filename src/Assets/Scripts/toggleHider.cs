using UnityEngine;
using UnityEngine.UI;
public class toggleHider : MonoBehaviour
{
    public Toggle tgl;


	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// Image visible only while the toggle is on; rechecked each frame.
		if(tgl.isOn)
		{
			gameObject.GetComponent<Image>().enabled=true;
		}
		else
		{
			gameObject.GetComponent<Image>().enabled=false;
		}
	}
}
