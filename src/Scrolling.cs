using UnityEngine;

/// <summary>
/// The doll screen's main script, on the Main Camera.
/// </summary>
public class Scrolling : MonoBehaviour {

	public bool noRotate;
	public Vector3[] camPositions;
	/// <summary>
	/// Folder where the dress-up screenshots are kept.
	/// </summary>
	public static string urlDressupScreenShot;

	void Awake () {
		urlDressupScreenShot = Application.persistentDataPath;
	}

	/// <summary>
	/// Adds the pending like reward, which FacebookManager leaves in PlayerPrefs, to the coins.
	/// </summary>
	void Liked () {
		PlayerPrefs.SetInt ("Coins", PlayerPrefs.GetInt ("Coins") + PlayerPrefs.GetInt ("otisaoDaLajkuje"));
		PlayerPrefs.Save ();
		Debug.Log ("Coins: " + PlayerPrefs.GetInt ("Coins"));
	}

	/// <summary>
	/// Ends the share, whether the post went through or not.
	/// </summary>
	void FacebookPosted (string message) {
		FacebookManager.sharing = false;
	}
}
