/*
 * Shows a loading screen that sizes its background to the camera view and lays out a message and
 * an object relative to it. It then cycles tip messages and starts loading scene index 1 two
 * seconds later.
 */
using UnityEngine;
using System.Collections;

public class Loading : MonoBehaviour {

	public Transform background;
	public Transform messages;
	public Transform obj;
	string[] tekstovi;
	AsyncOperation loadOperation;
	string tekstPoruke;

	// Use this for initialization
	void Start () {
		tekstovi = new string[]{ "Dress up to become a prom queen!",
	"Getting ready at the hairdresser's.", "Looking good in the new prom dress.", "Putting on an elegant pair of shoes.",
		"A girl feels great in high-heels.", "Dress up to become a prom queen!", "Can't wait for your advice on what to wear.",
		"Trying some new lipgloss.", "Wait until I do my nails.", "Be the princess in the new dress."
		};
		tekstPoruke = messages.GetComponent<TextMesh> ().text;
				// Viewport corners (0,0) and (1,1) at depth 10 give the view's world-space width
				// and height.
				Vector3 viewportPosition = new Vector3 (0, 0, 10);
				Vector3 pozicija = Camera.main.ViewportToWorldPoint(viewportPosition);

				viewportPosition.Set (1, 1, 10);
				Vector3 pozic = Camera.main.ViewportToWorldPoint(viewportPosition);

				// Keeps the background at a 0.625 width-to-height ratio. At aspect 0.75 it spans
				// the full height, and its width is 0.625/0.75 of the view width. At aspect 0.5 it
				// spans the full width and 0.8 of the height.
				if (Camera.main.aspect >= 0.625f)
						background.localScale = new Vector3 (-(pozicija.x - pozic.x) * 0.625f / Camera.main.aspect, -(pozicija.y -
								pozic.y), (background.localScale.z));
		else
						background.localScale = new Vector3 (-(pozicija.x - pozic.x) , -(pozicija.y - pozic.y) * Camera.main.aspect / 0.625f, (background.localScale.z));

				// Places the message just below the background's vertical centre, at a distance
				// set by its height.
				messages.position = new Vector3 (0, background.position.y - background.localScale.y / 2.1f, messages.position.z);
				obj.position = new Vector3 (background.position.x + background.localScale.x / 2f * .7f , background.position.y - background.localScale.y / 2f*.77f, obj.position.z);

				StartCoroutine (LoadNextLevel ());
		}
	
	// Update is called once per frame
	void Update () {
	}

	IEnumerator LoadNextLevel() {
		// Message cycling runs as a separate coroutine so it continues while the next scene loads.
		StartCoroutine (poruke ());
		yield return new WaitForSeconds(2f);
	Application.LoadLevelAsync(1);
		yield return null;
	}

	IEnumerator poruke() {
		int i = 0;
		while (i < 100) {
				// The modulo wraps i back to 0 after the tenth message, so i never reaches 100 and
				// the messages cycle until the object is destroyed.
				i %= 10;
				messages.GetComponent<TextMesh> ().text = tekstovi [i];
			yield return new WaitForSeconds (2.2f);
			i++;
				}
	}
		
}
