/*
 * Drives a camera and a doll from touch input in LateUpdate. With two fingers, a pinch moves the
 * camera along z within [-25, 20]. A drag, read through Unity's mouse emulation, moves the doll's
 * parent in x and y, and the camera follows its height and tilts by it. The neededDistance flag
 * stops the pinch from acting while a drag holds it. With one finger, pressing on the collider
 * named "Doll_Holder" and sliding sideways spins the doll, unless the main camera's Scrolling has
 * noRotate set. Start must run first, since it fetches that component and records the start
 * positions and pitch.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class CamGirl : MonoBehaviour {

	public Camera thisCamera;
	/// <summary>
	/// The doll's parent is the holder that drags move and pinches test, while the doll itself is
	/// what one-finger sliding rotates.
	/// </summary>
	public GameObject doll;
	
	private Vector3 dollScale;
    public bool rotateDoll, PinchMove;

    public Vector3 startPos,startScale,cameraStartPos;
	
	 /// <summary>
	 /// pressed and end are the last and current finger x in pixels, and speed is their difference
	 /// divided by the camera aspect.
	 /// </summary>
	 private float pressed, end, speed;
    private bool moving;
    float scalefactor;
    /// <summary>
    /// Found on the main camera in Start; it supplies noRotate for rotation and camPositions for
    /// moveCamera.
    /// </summary>
    private Scrolling mainStuff;
    private float RazlikaX, RazlikaY;
	void Start () {

        mainStuff = Camera.mainCamera.GetComponent<Scrolling>();
        rotateDoll = false;
        PinchMove = false;
        scalefactor = 1.6f;
        pomerajRazlika = new Vector3(0, 0, 0);
        
        col = doll.transform.parent.GetComponent<BoxCollider>();
        // Centres the holder horizontally: the screen point at half the width is turned into world
        // space, and only its x is kept, with the holder's own y and z.
        doll.transform.parent.transform.position = new Vector3(thisCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2f, 0, 0)).x, doll.transform.parent.transform.position.y, doll.transform.parent.transform.position.z);
        startPos = doll.transform.parent.position;
       

         // pocetniUgao keeps the camera's starting pitch, and each drag later sets trenutniUgao to
         // the pitch relative to it.
         pocetniUgao = thisCamera.transform.rotation.eulerAngles.x;
        trenutniUgao = pocetniUgao;
        cameraStartPos = thisCamera.transform.position;
	}
	
    
    private float touchDelta, touchDeltaY;
    public bool translateCam;
    private Vector3 pomerajRazlika;
    /// <summary>
    /// pocX and pocY hold the world x and y sampled last frame, and krajX and krajY hold the
    /// current sample; their difference is the drag step.
    /// </summary>
    private float pocX, pocY, krajX, krajY;

    Vector2 prevDist = new Vector2(0, 0);
    Vector2 curDist = new Vector2(0, 0);
    string clickedItem = string.Empty;
    private int speed1 = 3;


    private BoxCollider col;
    private float speedTouch0, speedTouch1;
    /// <summary>
    /// True while a drag is moving the holder, which skips pinch zoom. It is cleared on release,
    /// when the fingers are 500 px or more apart vertically, or when the holder is no longer where
    /// the drag left it.
    /// </summary>
    private bool neededDistance;
    private Vector3 previousPosition;
    private float MINSCALE = 2.0f;
    private float MAXSCALE = 5f;
    /// <summary>
    /// Compared with speeds in pixels per second, so almost any finger motion passes.
    /// </summary>
    private float minPinchSpeed = 0.001f;
    /// <summary>
    /// Together with the ±10 tests below, this makes the finger separation have to change by more
    /// than 1 pixel in either direction.
    /// </summary>
    private float varianceInDistances = 9f;
    private float moveFactor = 0.07f;
    private float moveY = 0f;
    private float pocetniUgao,trenutniUgao;
    void LateUpdate()
    {
        // Lifting the last touch ends any drag and frees the next pinch to zoom.
        if (Input.GetMouseButtonUp(0))
        {
            translateCam = false;
            neededDistance = false;
        }
        if (Input.touchCount == 2)
        {
            
            // Something other than the drag has moved the holder since the drag stored its
            // position, so the lock is dropped and pinching can zoom again.
            if (previousPosition != doll.transform.parent.position)
            {
                neededDistance = false;
            }

            if (Input.touchCount == 2)
            {


            
                Touch first = Input.GetTouch(0);
                if (first.phase == TouchPhase.Moved)
                {
                    Touch second = Input.GetTouch(1);
                    if (second.phase == TouchPhase.Moved)
                    {
                        curDist = Input.GetTouch(0).position - Input.GetTouch(1).position;
                        // current distance between finger touches
                        prevDist = Input.GetTouch(0).position - Input.GetTouch(0).deltaPosition -
                               (Input.GetTouch(1).position - Input.GetTouch(1).deltaPosition);
                        // difference in previous locations using delta positions
                        touchDelta = curDist.magnitude - prevDist.magnitude;
                        
                        // tempo is negative when the fingers spread, so -tempo * 2 equals 0.14 ×
                        // touchDelta and is used as the MoveTowards step toward a point 10 units
                        // further along z. A spread of 20 px gives a step of 2.8, raising z by
                        // 2.8. A pinch of -20 px gives -2.8, and a negative step moves away from
                        // the target, lowering z by 2.8. A spread above about 71 px stops at the
                        // target, 10 units ahead.
                        float tempo = moveFactor * (prevDist.magnitude - curDist.magnitude);

                        // Speed in pixels per second, from this frame's finger movement divided by
                        // its frame time.
                        speedTouch0 = Input.GetTouch(0).deltaPosition.magnitude/Input.GetTouch(0).deltaTime;
                        speedTouch1 = Input.GetTouch(1).deltaPosition.magnitude/Input.GetTouch(1).deltaTime;
                        
                             // This means touchDelta <= -1. The spread check below means touchDelta
                             // > 1, so changes in between are ignored as jitter.
                             if (touchDelta - varianceInDistances <= -10f)
                            {
                                if (speedTouch0 > minPinchSpeed || speedTouch1 > minPinchSpeed)
                                {
                                    
                                    if (!neededDistance)
                                    {

                                        if (doll.transform.parent.position.y >= 12f)
                                            thisCamera.transform.position = Vector3.MoveTowards(thisCamera.transform.position, new Vector3(thisCamera.transform.position.x, thisCamera.transform.position.y, thisCamera.transform.position.z + 10f), -tempo * 2f);
                                        else
                                            thisCamera.transform.position = Vector3.MoveTowards(thisCamera.transform.position, new Vector3(thisCamera.transform.position.x, thisCamera.transform.position.y, thisCamera.transform.position.z + 10f), -tempo * 2f);
                                    }
                                }
           
                            }

                             if (touchDelta + varianceInDistances > 10f)
                             {

                                 if (speedTouch0 > minPinchSpeed || speedTouch1 > minPinchSpeed)
                                 {
                                     if (!neededDistance)
                                     {

                                         if (trenutniUgao > 2f)
                                             thisCamera.transform.position = Vector3.MoveTowards(thisCamera.transform.position, new Vector3(thisCamera.transform.position.x, thisCamera.transform.position.y, thisCamera.transform.position.z + 10f), -tempo * 2f);
                                         else
                                             thisCamera.transform.position = Vector3.MoveTowards(thisCamera.transform.position, new Vector3(thisCamera.transform.position.x, thisCamera.transform.position.y, thisCamera.transform.position.z + 10f), -tempo * 2f);
                                     }

                                 }
                             }



                        // Applied after either zoom direction, so the camera's z stays within
                        // [-25, 20].
                        thisCamera.transform.position = new Vector3(thisCamera.transform.position.x, thisCamera.transform.position.y, Mathf.Clamp(thisCamera.transform.position.z, -25f, 20f));
                    }
                }
            }
                // Under touch input Unity emulates mouse button 0 from touches, so this starts a
                // drag in a frame where two touches are present.
                if (Input.GetMouseButtonDown(0))
                {
                    clickedItem = RaycastFunction(Input.mousePosition);
                    Debug.Log("kkkakak");
                    // The holder's z is passed as the depth for the screen-to-world conversion.
                    pomerajRazlika = thisCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, doll.transform.parent.position.z));
                    // Start and last samples are set equal, so the first drag frame moves nothing.
                    pocX = krajX = pomerajRazlika.x;
                    pocY = krajY = pomerajRazlika.y;
                    translateCam = true;
                    Debug.Log(doll.transform.parent.position.z);
                }
                if (Input.GetMouseButton(0) && translateCam)
                {
                    
                    // Drags only while the two fingers are less than 500 pixels apart vertically;
                    // otherwise the lock is released so pinching can zoom.
                    if(Mathf.Abs(Input.GetTouch(0).position.y - Input.GetTouch(1).position.y) < 500)
                    {
                    
                        neededDistance = true;
                        pomerajRazlika = thisCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, doll.transform.parent.position.z));
                        krajX = pomerajRazlika.x;
                        krajY = pomerajRazlika.y;
                        // Each frame's step is the world change since the previous sample, and the
                        // sample then moves forward, so the holder follows the finger without
                        // piling up offsets.
                        Vector3 promena = new Vector3(krajX - pocX, krajY - pocY, 0);
                        pocX = krajX;
                        pocY = krajY;
                        moveY = promena.y;

                        doll.transform.parent.position = new Vector3(doll.transform.parent.position.x + promena.x, doll.transform.parent.position.y + promena.y, doll.transform.parent.position.z);
                        // Remembered so that the check at the top of the two-finger branch can tell
                        // whether the holder was moved elsewhere.
                        previousPosition = doll.transform.parent.position;
                        // At or above y 0, the camera rises with the holder and its pitch in
                        // degrees equals the holder's y: a holder at y 15 gives a 15° pitch. Below
                        // 0, the camera is reset to y 0 and level.
                        if(doll.transform.parent.position.y >= 0){

                            thisCamera.transform.position = new Vector3(thisCamera.transform.position.x, thisCamera.transform.position.y + promena.y, thisCamera.transform.position.z);
                            thisCamera.transform.rotation = Quaternion.Euler(doll.transform.parent.position.y, 0, 0);
                        } else {
                            thisCamera.transform.position = new Vector3(thisCamera.transform.position.x, 0f, thisCamera.transform.position.z);
                            thisCamera.transform.rotation = Quaternion.Euler(0, 0, 0);
                        }

                            // eulerAngles.x is in 0–360, so with a starting pitch of 10 and a new
                            // pitch of 15 this gives 5.
                            trenutniUgao = thisCamera.transform.rotation.eulerAngles.x - pocetniUgao;
                    }else{
                        neededDistance = false;
                    }
                    
                }

            // && binds tighter than ||, so this reads as both touches ended, or either touch
            // cancelled.
            if ((Input.GetTouch(0).phase == TouchPhase.Ended) && (Input.GetTouch(1).phase == TouchPhase.Ended) || Input.GetTouch(0).phase == TouchPhase.Canceled || Input.GetTouch(1).phase == TouchPhase.Canceled)
            {
                translateCam = false;
            }
        }

        if(Input.touchCount == 1)
        {
            if (Input.GetMouseButtonDown(0))
            {
                string clicked = RaycastFunction(Input.mousePosition);
                // Only a press on the collider with this name arms rotation. moving starts false,
                // so a press without sliding turns nothing.
                if (clicked == "Doll_Holder")
                {
                    moving = false;
                    rotateDoll = true;
                    pressed = end = Input.mousePosition.x;
                }
            }
            else if (Input.GetMouseButton(0))
            {
                end = Input.mousePosition.x;
                // Example: a slide of 40 px to the right with aspect 1.6 gives a speed of 25.
                speed = (end - pressed) / thisCamera.aspect;
                pressed = end;
                if (speed != 0f)
                    moving = true;

                if (moving && rotateDoll && !mainStuff.noRotate)
                {
                    // rotationY is the y component of the quaternion for -90° about y, which is
                    // -sin 45° ≈ -0.707, and serves as a constant factor, not an angle. For a
                    // speed of 25 this gives 25 × -0.707 × 0.75 ≈ -13.3° about the doll's local y
                    // this frame.
                    float rotationY = Quaternion.Euler(0f, -90f, 0f).y;
                    doll.transform.Rotate(new Vector3(0f, 1f, 0f), speed * rotationY * 0.75f);
                    speed = speed * 0.92f;
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                // Release clears the samples and disarms rotation until the next press on the
                // holder.
                pressed = end = 0f;
                rotateDoll = false;
            }
        }
	}
    
    
    
    
    /// <summary>
    /// Casts a ray from thisCamera through the screen point and returns the name of the first
    /// collider hit, or an empty string on a miss; callers compare names.
    /// </summary>
    string RaycastFunction(Vector3 vector){
		Ray ray = thisCamera.ScreenPointToRay (vector);
		RaycastHit hit;

		if (Physics.Raycast (ray, out hit)) {
			return hit.collider.name;
		}
		return string.Empty;
		
	}
    bool isDollRotating()
    {
        
        return rotateDoll;
    }
    /// <summary>
    /// Each call moves this object 0.2% of the remaining way toward camPositions[index], so it has
    /// to be called every frame to get anywhere. index must be valid for that collection.
    /// </summary>
    void moveCamera(int index){
Debug.Log("Cek jel sam ovde usao");
    
        transform.position = Vector3.Lerp( transform.position, mainStuff.camPositions[index], 0.002f);
    }

    /// <summary>
    /// As a coroutine, it clears translateCam only once the current frame has finished.
    /// </summary>
    IEnumerator shutIt()
    {
        yield return new WaitForEndOfFrame();
        translateCam = false;
    }
}
