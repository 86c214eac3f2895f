// Stand-in for ZenvirixCMS, an outside alert and content component that can't be had here: the
// alert is printed.
using UnityEngine;

public class ZenvirixCMS : MonoBehaviour {

	public void ShowAlert(string text) {
		Debug.Log("Alert: " + text);
	}
}
