/*
 * Shows a fixed toast message through ToastHelper when Toast is called.
 */
using UnityEngine;
using UnityEngine.UI;
using ToastPlugin;

public class ToastExample : MonoBehaviour {

	void Start () {
	}

	public void Toast () {
		ToastHelper.ShowToast ("This is a Toast", false);
	}
}
