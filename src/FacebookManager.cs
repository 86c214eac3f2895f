/*
 * Uses the Facebook SDK for two flows: rewarding a page visit and posting a stored image with a
 * message. The object survives scene loads and starts the SDK in Awake. OpenPage opens the page
 * and keeps its pending state in PlayerPrefs. When the app resumes, CheckLikes sends "Liked" to
 * the object named "Main Camera", once per page key. SharePost makes sure publish_actions is
 * granted, asking through login if needed, and then SetImageForUpload loads the image for
 * UploadPhotoOnFacebook. LoginCallback sends a successful login back into whichever flow
 * isOpenPage marks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.MiniJSON;
using UnityEngine;
using Facebook;

public class FacebookManager : MonoBehaviour {

    private  bool isInit = false;
	/// <summary>
	/// Page key: it selects the page in OpenPage and suffixes the "Like" PlayerPrefs key that marks
	/// the reward as given.
	/// </summary>
	public static string stranica = string.Empty;
    /// <summary>
    /// PRIVATE
    /// </summary>
    private static bool otisaoDaLajkuje = false;
	/// <summary>
	/// Page id that UserLikesCallback matches against the ids in the like data.
	/// </summary>
	public static string IDstranice = string.Empty;
	private static bool lajkovao = false;
	/// <summary>
	/// Stored in PlayerPrefs under "otisaoDaLajkuje" while a page visit is pending.
	/// </summary>
	private static int nagrada = 0;
	public static string lokacijaProvere = "Shop";
    /// <summary>
    /// PUBLIC
    /// </summary>
    public static bool Ulogovan;
	public static bool sharing = false;
	String shareText = string.Empty;	
	String imageName = string.Empty;
    DateTime timeToShowNextElement;
    bool leftApp = false;
    void Awake ()
    {
        DontDestroyOnLoad(gameObject);
        FB.Init(OnInitComplete, OnHideUnity, null);

        // Read again in OnInitComplete: the login state is known only once init completes.
        if (FB.IsLoggedIn)
        {
            Ulogovan = true;
            Debug.Log("Ulogovan: "+Ulogovan);
        }
        else
        {
            Ulogovan = false;
            Debug.Log("Ulogovan: " + Ulogovan);
        }

        
    }
    /// <summary>
    /// Komunikacione metode
    /// </summary>
	private void OnInitComplete()
	{
		Debug.Log("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);
        Ulogovan = FB.IsLoggedIn;
        isInit = true;
	}

	private void OnHideUnity(bool isGameShown)
	{
		Debug.Log("Is game showing? " + isGameShown);
	}	
	/// <summary>
	/// Asks only for "email"; LoginCallback then continues the flow that started it.
	/// </summary>
	public void FacebookLogin(){
		FB.Login ("email", LoginCallback);
	}
	
	/// <summary>
	/// On success, OpenPage runs again if the page flow started the login; otherwise SharePost
	/// retries with the stored text and image name.
	/// </summary>
	public void LoginCallback(FBResult result)
	{
		if (result.Error != null)
			Debug.Log("Login error: " + result.Error.ToString());
		else if (!FB.IsLoggedIn)				
			Debug.Log("Login canceled by user");
		else if(isOpenPage)
            OpenPage();
        else
            SharePost(shareText, imageName);
    }

    /// <summary>
    /// Static switch: OpenPage sets it and SharePost clears it, so it decides where LoginCallback
    /// continues.
    /// </summary>
    static bool isOpenPage = false;
	
	/// <summary>
	/// Limits the publish_actions request to one per share attempt. A second refusal clears it
	/// instead of asking again, which ends the login loop.
	/// </summary>
	private bool isAlreadyCallGetPermisson = false;
    void OpenPage()
    {
        isOpenPage = true;
        // Only "Beauty" is set up here; any other value just sets isOpenPage. Three PlayerPrefs
        // keys hold the pending state, and CheckLikes deletes them.
        if (stranica == "Beauty")
        {
			IDstranice = "YOUR_PAGE_ID";
			nagrada = 1000;
			StartCoroutine (otvaranjeStranice ("https://www.facebook.com/YOUR_PAGE_ID"));
			otisaoDaLajkuje = true;
			PlayerPrefs.SetInt("otisaoDaLajkuje",nagrada);
			PlayerPrefs.SetString("IDstranice",IDstranice);
			PlayerPrefs.SetString("stranica",stranica);
			PlayerPrefs.Save();
		} 
	}	
	/// <summary>
	/// Waits one frame before handing the URL to the system.
	/// </summary>
	IEnumerator otvaranjeStranice(string url)
	{
        leftApp = false;
		yield return null;
		Application.OpenURL (url);
        Debug.Log("nema facebook aplikaciju izgleda, otvara url");
	}
	
	/// <summary>
	/// Pausing records that the app was left. On resume, CheckLikes runs if a page was opened.
	/// otisaoDaLajkuje stays true afterwards, so each later resume calls it again, and the "Like"
	/// key turns those calls into no-ops.
	/// </summary>
	void OnApplicationPause(bool pauseStatus) {
		Debug.Log("Udjiso");
		if (pauseStatus)
		{
            leftApp = true;
            Debug.Log("Trenutno lajkuje...");        
        }else{
			if(otisaoDaLajkuje){
				CheckLikes();
			}
        }
    }
	

	/// <summary>
	/// Decides from the PlayerPrefs "Like" key alone: the first call for a page key sends "Liked",
	/// clears the pending keys and sets the marker.
	/// </summary>
	public void CheckLikes()
	{
		lajkovao = false;
            if (!PlayerPrefs.HasKey("Like" + stranica))
        {
                Debug.Log("STVARNO LAJKOVAO, TREBA DA SE ISPOSHTUJE!");
				GameObject.Find ("Main Camera").SendMessage("Liked");
                PlayerPrefs.DeleteKey("otisaoDaLajkuje");
				PlayerPrefs.DeleteKey("IDstranice");
				PlayerPrefs.DeleteKey("stranica");
                PlayerPrefs.SetInt("Like"+stranica, 1);
                PlayerPrefs.Save();
            }
            else
                Debug.Log("Vec lajkovao, ne moze 100 puta");

	}
	/// <summary>
	/// Expects JSON with a "data" list of objects that each carry an "id". The scan stops at the
	/// first id equal to IDstranice, and the reward follows the same once-only path as CheckLikes.
	/// </summary>
	public void UserLikesCallback(FBResult result)
    {
        if (result.Error != null)
        {
			Debug.Log("Nije pokupio lajkove: "+result.Error);
        }
        else
        {
            Dictionary<string, object> dictionary = Json.Deserialize(result.Text) as Dictionary<string, object>;
			Debug.Log("juju: "+  (dictionary.ContainsKey("paging") ? dictionary["paging"].ToString() : ""));
			List<object> listFromLikes = (List<object>) dictionary["data"];
			if (listFromLikes.Count > 0) Debug.Log(listFromLikes[0].ToString() + " --> "+listFromLikes.Count);
			for (int i = 0; i < listFromLikes.Count; i++) {
				
				Dictionary<string, object> like = listFromLikes [i] as Dictionary<string, object>;
				Debug.Log("id " + i + ": " + like ["id"] + ", target: "+IDstranice);
				if (like ["id"].ToString () == IDstranice) {
					Debug.Log("Uleteo gde treba");
					lajkovao = true;
					break;
				}
            }
			if (lajkovao) {
				lajkovao = false;
				if (!PlayerPrefs.HasKey ("Like" + stranica)) {
					Debug.Log("STVARNO LAJKOVAO, TREBA DA SE ISPOSHTUJE!");
					GameObject.Find ("Main Camera").SendMessage ("Liked");
					PlayerPrefs.DeleteKey ("otisaoDaLajkuje");
					PlayerPrefs.DeleteKey ("IDstranice");
					PlayerPrefs.DeleteKey ("stranica");
					PlayerPrefs.SetInt ("Like" + stranica, 1);
					PlayerPrefs.Save ();
				} else
					Debug.Log ("Vec lajkovao, ne moze 100 puta");
			} else
				Debug.Log ("Nije lajkovao, sramota...");
			}
	}	
	/// <summary>
	/// Saves the text and image name so LoginCallback can retry after a login. Trace of a refusal:
	/// the first pass finds publish_actions not granted, sets the flag and logs in. The retry finds
	/// it still not granted and clears the flag, and checkPermission is false, so no new request is
	/// made.
	/// </summary>
	public void SharePost(string text, string imgName)
	{	
		shareText = text;
		imageName = imgName;
        isOpenPage = false;
        if (FB.IsLoggedIn) {	
			FB.API ("/me/permissions", HttpMethod.GET, delegate(FBResult response) {
				Debug.Log(response.Text.ToString());
				Dictionary<string, object> dict = Json.Deserialize(response.Text) as Dictionary<string, object>;
				bool checkPermission = true;
				foreach(Dictionary<string, object> perm in (List<object>)dict["data"])
				{
					if(perm["permission"].ToString() == "publish_actions")
					{
						if(perm["status"].ToString() == "granted")
						{
							// The image is read from the screenshot base URL in Scrolling,
							// followed by "/", the image name and ".png". The coroutine is started
							// by name.
							string url = Scrolling.urlDressupScreenShot + "/"+imageName+".png";
							StartCoroutine("SetImageForUpload",url);
						}
						else
						{
							if(!isAlreadyCallGetPermisson)
							{
								isAlreadyCallGetPermisson = true;
								// Returns with the flag still set, so the retry that LoginCallback
								// makes takes the "already asked" arm.
								FB.Login("publish_actions", LoginCallback);
								return;
							}
							else
							{
								isAlreadyCallGetPermisson = false;
							}
						}
						checkPermission = false;
						break;
					}
				}
				// publish_actions is absent from the list, so checkPermission stays true and the
				// permission is requested once.
				if(checkPermission && !isAlreadyCallGetPermisson){
					isAlreadyCallGetPermisson = true;
					FB.Login("publish_actions", LoginCallback);
				}
				else
				{
					isAlreadyCallGetPermisson = false;
				}
			},(Dictionary<string, string>)null);			
		} else 			
			FacebookLogin();	
	}
	
	private Texture2D textureTemp;
	
	/// <summary>
	/// Encodes the loaded texture as PNG and posts it to me/photos in a form whose "photo" field
	/// holds the image and "message" field holds the share text.
	/// </summary>
	private  void UploadPhotoOnFacebook(){
		byte[] bytes = textureTemp.EncodeToPNG();
		if(textureTemp == null){
			Debug.Log("Textura je prazna");
		}else{
			Debug.Log("Textura je :"+bytes.Length);
		}
		var wwwForm = new WWWForm();
		wwwForm.AddBinaryData("photo", bytes, "screenshoot.png");
		wwwForm.AddField("message", shareText);	
		FB.API("me/photos", HttpMethod.POST, PhotoCallback, wwwForm);
		Debug.Log("UploadPhotoOnFacebook "+shareText);
	}
	
	/// <summary>
	/// Shows an alert with either success or the error text, then sends "FacebookPosted" with the
	/// response text to "Main Camera" in both cases.
	/// </summary>
	private void PhotoCallback(FBResult result) {		
		if (result.Error == null)
        {
			GameObject.Find("ZenvirixCMS").GetComponent<ZenvirixCMS>().ShowAlert("Image posted");
			
		}
		else
        {
			GameObject.Find("ZenvirixCMS").GetComponent<ZenvirixCMS>().ShowAlert(result.Error.ToString());
		}
		GameObject.Find("Main Camera").SendMessage("FacebookPosted",result.Text);
		Debug.Log("PhotoCallback : "+result.Text);
	}
	
	IEnumerator SetImageForUpload(string url) {
		WWW www;
		
		// Check if we should use www or file:// to access the file
		
		if ( url.Contains("://") ){
			www = new WWW( url );
			Debug.Log ("- url : " + url);
		} else {
			www = new WWW( "file://" + url );   
			Debug.Log ("- url : file://" + url);
		}
		yield return www;
		
		// Check for network error
		if (www.error != null)
        {
			// On a load error, the error text goes to "Main Camera" as "FacebookPosted" and the
			// upload stops.
			Debug.Log("--------------------------- " + www.error);
			GameObject.Find("Main Camera").SendMessage("FacebookPosted",www.error);
			www.Dispose();
			yield break;
		}
		
		textureTemp = www.texture;
		www.Dispose();
		// Waits for the end of the frame before the texture is encoded and uploaded.
		yield return new WaitForEndOfFrame();
		
		UploadPhotoOnFacebook();
	}
}
