using UnityEngine;

public class HUDFPS : MonoBehaviour {
	public float updateInterval = 0.5F;

	private float accum = 0; // FPS accumulated over the interval
	private int frames = 0; // Frames drawn over the interval
	private float timeleft; // Left time for current interval

	void Start()
	{
		timeleft = updateInterval;
		transform.GetComponent<GUIText>().fontSize = Screen.height / 20;
	}

	void Update()
	{
		timeleft -= Time.deltaTime;
		// Adds this frame's fps, scaled by timeScale. Fifteen frames of 1/30 s in a 0.5 s interval
		// give 450 / 15 = 30 FPS.
		accum += Time.timeScale/Time.deltaTime;
		++frames;

		// Interval ended - update GUI text and start new interval
		if( timeleft <= 0.0 )
		{
			// display two fractional digits (f2 format)
			float fps = accum/frames;
			string format = string.Format("{0:F2} FPS",fps);
			guiText.text = format;

			// Below 15 is red, 15 to below 25 is yellow, and anything higher is green.
			if(fps < 15){
				guiText.material.color = Color.red;
			}else if(fps < 25)
			{
				guiText.material.color = Color.yellow;
			}
			else{
				guiText.material.color = Color.green;
			}
			timeleft = updateInterval;
			accum = 0.0F;
			frames = 0;
		}
	}
}
