/*
 * Measures frame rate over fixed real-time windows and draws the latest value as a GUI label with
 * two decimals.
 */
using UnityEngine;

public class FPS : MonoBehaviour
{
	public  float updateInterval = 0.5f;
	private double lastInterval; // Last interval end time
	private int frames = 0; // Frames over current interval
	private float fps; // Current FPS
	void Start()
	{
		lastInterval = Time.realtimeSinceStartup;
		frames = 0;
	}
	void OnGUI()
	{
		GUILayout.Label(" " + fps.ToString("f2"));
	}
	void Update()
	{
		++frames;
		float timeNow = Time.realtimeSinceStartup;
		// For example, 30 frames counted over 0.5 seconds gives 60. Because realtimeSinceStartup
		// is used, Time.timeScale does not affect the result.
		if (timeNow > lastInterval + updateInterval)
		{
			fps = (float)(frames / (timeNow - lastInterval));
			frames = 0;
			lastInterval = timeNow;
		}
	}
}
