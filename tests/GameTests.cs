/*
 * Drives the example end to end through Host.Command, then checks the scene objects, PlayerPrefs
 * and the Facebook lists. xUnit builds a new instance for each test. The constructor therefore
 * reboots the host into the loading scene with a fresh temporary folder, and empties FB's static
 * lists, which Boot leaves alone. Most tests begin with wait 2.1, which is 63 frames and gets past
 * the loading scene into the doll scene. Run captures what the commands print, for tests that look
 * for URLs, alerts and logged replies.
 */
using System;
using System.IO;
using System.Linq;
using Facebook;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// The engine stand-in is global state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each job run from the start: the example's scenes, its commands and the stand-in's frame loop.
/// </summary>
public class GameTests : IDisposable {
	readonly string dataPath = Directory.CreateTempSubdirectory().FullName;

	public GameTests() {
		FB.granted.Clear();
		FB.photos.Clear();
		FB.declined.Clear();
		Host.Boot(dataPath);
	}

	public void Dispose() {
		Directory.Delete(dataPath, true);
	}

	/// <summary>Runs the commands and returns what they printed.</summary>
	static string Run(params string[] commands) {
		// Host.Command prints through Console, so output is swapped for a StringWriter and
		// restored in finally.
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try {
			foreach (string command in commands)
				Host.Command(command);
		} finally {
			Console.SetOut(console);
		}
		return output.ToString();
	}

	static Transform Find(string name) => GameObject.Find(name).transform;

	static bool Near(Vector3 a, Vector3 b) => (a - b).magnitude < 0.01f;

	[Fact]
	public void LoadingScreenFitsTheBackgroundAndLoadsTheDollScene() {
		Run("wait 0.1");
		Assert.Equal(new Vector3(7.22f, 11.55f, 1), Find("Background").localScale, Near);
		Assert.Equal(new Vector3(0, -5.50f, 9), Find("Messages").position, Near);
		Assert.Equal(new Vector3(2.53f, -4.45f, 9), Find("Obj").position, Near);
		Assert.Equal("Dress up to become a prom queen!", GameObject.Find("Messages").GetComponent<TextMesh>().text);
		Run("wait 2");
		Assert.Null(GameObject.Find("Loading"));
		Assert.NotNull(GameObject.Find("Doll_Holder"));
		Assert.NotNull(GameObject.Find("FacebookManager"));

		// A screen narrower than the background keeps the width and shrinks the height.
		Host.Boot(dataPath);
		// Boot resets the screen to 640 by 960, so the width is changed after it, before any frame
		// runs.
		Screen.width = 480;
		Run("wait 0.1");
		Assert.Equal(new Vector3(5.77f, 9.24f, 1), Find("Background").localScale, Near);
	}

	[Fact]
	public void PinchMovesTheCameraAlongZWithinItsBounds() {
		// Spreads two fingers from 700 to 740 pixels apart; further spreads must stop z at 20, and
		// closing ones must stop it at -25.
		Run("wait 2.1", "touch 320 100 320 800", "touch 320 80 320 820");
		Transform camera = Camera.main.transform;
		Assert.Equal(5.6f, camera.position.z, 0.01f);
		Run("touch 320 40 320 860", "touch 320 0 320 900");
		Assert.Equal(20f, camera.position.z);
		Run("touch 320 60 320 840");
		Assert.Equal(3.2f, camera.position.z, 0.01f);
		Run("touch 320 120 320 780", "touch 320 180 320 720");
		Assert.Equal(-25f, camera.position.z);
	}

	[Fact]
	public void TwoFingerDragMovesTheHolderAndPitchesTheCamera() {
		// Both fingers move up 30 pixels with their spacing unchanged, so this is a drag, not a
		// pinch.
		Run("wait 2.1", "touch 300 400 340 500", "touch 300 430 340 530");
		Transform holder = Find("Doll_Holder"), camera = Camera.main.transform;
		Assert.Equal(1.08f, holder.position.y, 0.01f);
		Assert.Equal(holder.position.y, camera.position.y, 0.001f);
		Assert.Equal(holder.position.y, camera.rotation.eulerAngles.x, 0.001f);

		// Dragging 130 pixels down takes the holder below 0; the camera is expected to stop at the
		// origin with no pitch.
		Run("touch 300 300 340 400");
		Assert.True(holder.position.y < 0);
		Assert.Equal(new Vector3(0, 0, 0), camera.position);
		Assert.Equal(0f, camera.rotation.eulerAngles.x);
	}

	[Fact]
	public void OneFingerDragOnTheHolderSpinsTheDoll() {
		// A touch at the screen centre, on the holder, then 30 pixels right is expected to turn
		// the doll to a yaw of 336.14, that is -23.86.
		Run("wait 2.1", "touch 320 480", "touch 350 480", "up");
		Transform doll = Find("Doll");
		Assert.Equal(360 - 23.86f, doll.rotation.eulerAngles.y, 0.01f);

		Quaternion turned = doll.rotation;
		// A touch near the corner misses the holder's box, and noRotate blocks the spin, so both
		// leave the rotation unchanged.
		Run("touch 10 10", "touch 40 10", "up");
		Assert.Equal(turned, doll.rotation);
		Camera.main.GetComponent<Scrolling>().noRotate = true;
		Run("touch 320 480", "touch 350 480", "up");
		Assert.Equal(turned, doll.rotation);
	}

	[Fact]
	public void FpsCounterShowsTheAverageInItsColour() {
		Run("wait 2.1", "wait 1");
		GUIText text = GameObject.Find("FPS").GetComponent<GUIText>();
		Assert.Equal(("30.00 FPS", Color.green, 48), (text.text, text.material.color, text.fontSize));
		// After a second at 30 frames per second, two seconds at 20 and then at 10 must show those
		// averages in yellow and red.
		Run("wait 2 20");
		Assert.Equal(("20.00 FPS", Color.yellow), (text.text, text.material.color));
		Run("wait 2 10");
		Assert.Equal(("10.00 FPS", Color.red), (text.text, text.material.color));
	}

	[Fact]
	public void InputOverrideBlocksInteractionUntilTheFifthKeyRelease() {
		Run("wait 2.1");
		// The second call, with no current event system, must not lose the one saved by the first:
		// that one is current and enabled again at the end.
		EventSystem events = new GameObject("EventSystem").AddComponent<EventSystem>();
		EventSystem.current = events;
		Input.TurnOffUserInteraction();
		EventSystem.current = null;
		Input.TurnOffUserInteraction();
		Run("touch 320 480", "touch 350 480");
		Assert.False(events.enabled);
		Assert.Equal(0, Input.touchCount);
		Assert.Null(Input.touches);
		Assert.Equal(new Vector3(-55555, 555555, 55555), Input.mousePosition);
		Assert.False(Input.GetMouseButton(0));
		Assert.Equal(Quaternion.identity, Find("Doll").rotation);

		// Only Reset clears keysUp, so every GetKeyUp call below sees a release: four are
		// swallowed, the fifth ends the override and the sixth gets through.
		UnityEngine.Input.keysUp.Add(KeyCode.Escape);
		for (int i = 0; i < 4; i++)
			Assert.False(Input.GetKeyUp(KeyCode.Escape));
		Assert.True(Input.overRideNeeded);
		Input.GetKeyUp(KeyCode.Escape);
		Assert.False(Input.overRideNeeded);
		Assert.Same(events, EventSystem.current);
		Assert.True(events.enabled);
		Assert.True(Input.GetKeyUp(KeyCode.Escape));
	}

	[Fact]
	public void SignInIsReportedAtStartAndResumesOpeningThePage() {
		Assert.False(FacebookManager.Ulogovan);
		// set writes FacebookManager.stranica; wait 0.1 gives three frames for the replies FB
		// queues for the next frame.
		string output = Run("wait 2.1", "set FacebookManager.stranica Beauty", "send FacebookManager OpenPage", "send FacebookManager FacebookLogin", "wait 0.1");
		Assert.True(FB.IsLoggedIn);
		Assert.Equal(2, output.Split("OpenURL: https://www.facebook.com/YOUR_PAGE_ID").Length - 1);
		// FB.granted survives Boot, so at the next start the init reply already finds the user
		// signed in.
		Host.Boot(dataPath);
		Run("wait 0.1");
		Assert.True(FacebookManager.Ulogovan);
	}

	[Fact]
	public void LikingThePageGrantsTheRewardOnce() {
		string output = Run("wait 2.1", "set FacebookManager.stranica Beauty", "send FacebookManager OpenPage", "wait 0.1");
		Assert.Contains("OpenURL: https://www.facebook.com/YOUR_PAGE_ID", output);
		Assert.Equal((1000, "Beauty"), (PlayerPrefs.GetInt("otisaoDaLajkuje"), PlayerPrefs.GetString("stranica")));
		// A pause then resume pays the pending reward once; the second pair must leave the coins
		// at 1000.
		Run("pause", "resume");
		Assert.Equal(1000, PlayerPrefs.GetInt("Coins"));
		Assert.Equal(1, PlayerPrefs.GetInt("LikeBeauty"));
		Run("pause", "resume");
		Assert.Equal(1000, PlayerPrefs.GetInt("Coins"));

		Assert.DoesNotContain("OpenURL", Run("set FacebookManager.stranica Other", "send FacebookManager OpenPage", "wait 0.1"));
	}

	[Fact]
	public void LikesListWithThePageGrantsTheRewardOnce() {
		Run("wait 2.1");
		FacebookManager manager = GameObject.Find("FacebookManager").GetComponent<FacebookManager>();
		FacebookManager.stranica = "Beauty";
		FacebookManager.IDstranice = "YOUR_PAGE_ID";
		PlayerPrefs.SetInt("otisaoDaLajkuje", 1000);
		// An error result and a list without the page pay nothing. Only the list holding the page
		// pays, and only the first time, even though the reward is set again.
		manager.UserLikesCallback(new FBResult(null, "An active access token must be used"));
		manager.UserLikesCallback(new FBResult("{\"data\":[{\"id\":\"42\"}],\"paging\":{}}"));
		Assert.Equal(0, PlayerPrefs.GetInt("Coins"));
		manager.UserLikesCallback(new FBResult("{\"data\":[{\"id\":\"42\"},{\"id\":\"YOUR_PAGE_ID\"}],\"paging\":{}}"));
		Assert.Equal(1000, PlayerPrefs.GetInt("Coins"));
		PlayerPrefs.SetInt("otisaoDaLajkuje", 1000);
		manager.UserLikesCallback(new FBResult("{\"data\":[{\"id\":\"YOUR_PAGE_ID\"}],\"paging\":{}}"));
		Assert.Equal(1000, PlayerPrefs.GetInt("Coins"));
	}

	[Fact]
	public void SharingPostsTheScreenshotWithItsText() {
		byte[] png = { 137, 80, 78, 71, 13, 10, 26, 10 };
		// Written where Scrolling keeps screenshots, persistentDataPath, which Boot set to
		// dataPath.
		File.WriteAllBytes(Path.Combine(dataPath, "look1.png"), png);
		FacebookManager.sharing = true;
		string output = Run("wait 2.1", "send FacebookManager SharePost \"My prom look\" look1", "wait 0.1");
		Assert.Contains("Alert: Image posted", output);
		WWWForm photo = Assert.Single(FB.photos);
		Assert.Equal("My prom look", photo.fields["message"]);
		Assert.Equal(png, (byte[])photo.fields["photo"]);
		Assert.False(FacebookManager.sharing);

		FacebookManager.sharing = true;
		// A missing file gives the read an error: nothing is posted, but sharing is still reset.
		Run("send FacebookManager SharePost \"No such look\" look2", "wait 0.1");
		Assert.Single(FB.photos);
		Assert.False(FacebookManager.sharing);

		// Refused, publish_actions is asked for once and nothing is posted.
		FB.declined.Add("publish_actions");
		// Granted earlier in this test; once it is removed the post needs publish_actions again,
		// and Login never grants a declined permission.
		FB.granted.Remove("publish_actions");
		output = Run("send FacebookManager SharePost \"My prom look\" look1", "wait 0.2");
		Assert.Equal(2, output.Split("\"declined\"").Length - 1);
		Assert.Single(FB.photos);
	}
}
