using UnityEngine;
using UnityEngine.UI;

public class btnSync : MonoBehaviour
{
	
	public void setOn()
    {
		// Needs a Toggle on this GameObject; assigning isOn also notifies its listeners.
		GetComponent<Toggle>().isOn = true;
    }
	
	// Update is called once per frame
	void Update ()
	{
	}
}
