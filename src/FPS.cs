/*
 * Shows a frame rate on the attached Text, recomputed every frequency seconds of game time by
 * counting frames against real elapsed time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FPS : MonoBehaviour {
	public float frequency = 0.5f;
	public int FramesPerSec {
		get;
		protected set;
	}
	void Start()
	{
		StartCoroutine(FPSCounter());
		txtRef = this.GetComponent<Text>();
	}

	private Text txtRef;

	private IEnumerator FPSCounter() {
		for(;;){
			int lastFrameCount = Time.frameCount;
			float lastTime = Time.realtimeSinceStartup;
			yield return new WaitForSeconds(frequency);
			
			float timeSpan = Time.realtimeSinceStartup - lastTime;
			int frameCount = Time.frameCount - lastFrameCount;
			
			// For example, 30 frames over 0.5 real seconds gives 60.
			FramesPerSec = Mathf.RoundToInt ( frameCount / timeSpan );
			txtRef.text = FramesPerSec.ToString();
		}
	}
}
