/*
 * Stands in for UnityEngine.Input so that all game input can be blocked while overRideNeeded is
 * set. Update copies the engine's per-frame values into the static fields. The static getters
 * return the engine result only while input is not blocked, and otherwise return false, zero or an
 * empty Touch. TurnOffUserInteraction disables the current EventSystem, and TurnOnUserInteraction
 * restores it. Calls inside the class name UnityEngine.Input in full because this class shadows
 * that name.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Input:MonoBehaviour {

 private static EventSystem last;

 public static Vector3 acceleration;

	public static Vector3 mousePosition;

 public static bool overRideNeeded;

	public static Touch[] touches;
 /// <summary>
 /// Mouse position reported while input is blocked, so code reading mousePosition never sees the
 /// real cursor.
 /// </summary>
 private static Vector3 outsite=new Vector3(-55555,555555,55555);
	public static int touchCount=0;
	public static bool multiTouchEnabled;

public static bool simulateMouseWithTouches;

 public static DeviceOrientation deviceOrientation;

	void Awake () {
		multiTouchEnabled=UnityEngine.Input.multiTouchEnabled;

	}

 static int keyUpCount=0;
 void Update(){
	   mousePosition=UnityEngine.Input.mousePosition;
			 deviceOrientation =UnityEngine.Input.deviceOrientation;
			 acceleration=UnityEngine.Input.acceleration;
 		  // While blocked, touches is null and touchCount is zero, so callers must check
 		  // touchCount before reading touches.
 		  if (overRideNeeded){
			  touchCount=0;
			  touches=null;
			  mousePosition=outsite;
		  }else{
   		  touchCount=UnityEngine.Input.touchCount; 
				touches=UnityEngine.Input.touches;

		  }

 }
  

 public static void TurnOffUserInteraction(){

	   // The EventSystem is captured only on the first call, so repeated calls keep the one that
	   // was current before blocking began.
	   if (!overRideNeeded) last=EventSystem.current;
	   if (last) last.enabled=false;
		  overRideNeeded=true;
 }

  public static void TurnOnUserInteraction(){

   if (overRideNeeded){
    if (last!=null){
     last.enabled=true;
     // Makes the restored EventSystem current again in case another became current while it was
     // disabled.
     EventSystem.current=last;	
    }
    overRideNeeded=false;
   }
  }




  public static bool GetKeyUp(KeyCode key){   
   if (!overRideNeeded) {
    keyUpCount=0;
   return UnityEngine.Input.GetKeyUp(key);
   }else {
    // While blocked, each call that sees a key-up adds one, and the fifth such key-up unblocks
    // input. The count resets on the first call after unblocking.
    if(UnityEngine.Input.GetKeyUp(key)) keyUpCount++;
    if (keyUpCount==5) TurnOnUserInteraction();
   return false;
  }
  }


  public static bool GetKey(KeyCode key){   
   if (!overRideNeeded) {
   return UnityEngine.Input.GetKey(key);
   }else return false;
  }

  public static bool GetKeyDown(KeyCode key){   
   if (!overRideNeeded) {
    return UnityEngine.Input.GetKeyDown(key);
   }else return false;
  }
  public static bool GetMouseButton(int key){   
   if (!overRideNeeded) {
    return UnityEngine.Input.GetMouseButton(key);
   } else return false;
 }

 public static bool GetMouseButtonUp(int key){   
   if (!overRideNeeded) {
    return UnityEngine.Input.GetMouseButtonUp(key);
   } else return false;
 }

 public static bool GetMouseButtonDown(int key){   
   if (!overRideNeeded) {
    return UnityEngine.Input.GetMouseButtonDown(key);
   } else return false;
 }

  public static float GetAxis(string axisName){   
   if (!overRideNeeded) {
    return UnityEngine.Input.GetAxis(axisName);
   } else return 0;
  }

public static Touch GetTouch(int i){
 // Returns a default Touch rather than asking the engine, which would fail for any index while
 // touchCount reports zero.
 if (overRideNeeded) return new Touch();

  return UnityEngine.Input.GetTouch(i);
}

}
