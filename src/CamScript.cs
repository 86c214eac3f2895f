/*
 * Keeps references to a background, a camera, the CamGirl component and an icon holder. Its helper
 * returns the name of whatever collider lies under the mouse, or an empty string.
 */
using UnityEngine;


public class CamScript : MonoBehaviour {


	public Transform background;
	public Camera thisCamera;	
		
    public CamGirl camGirl;

    public Transform iconHolder;

    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	string RaycastFunction(){
		Ray ray = Camera.mainCamera.ScreenPointToRay (Input.mousePosition);
		RaycastHit hit;
		
		if (Physics.Raycast (ray, out hit)) {
				return hit.collider.name;
		}
		return string.Empty;
	}
}
