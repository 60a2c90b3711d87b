/*
 * Counts time while run is set and shows it every frame as hours:minutes:seconds; 3725 s shows
 * 01:02:05.
 */
using UnityEngine;
using UnityEngine.UI;

public class Timer : MonoBehaviour
{
	public float time;
	public bool run;
	public Text text;

	void Update()
	{
		if (run)
		{
			time += Time.deltaTime;
		}

		text.text = string.Format("{0:00}:{1:00}:{2:00}", Mathf.Floor(time / 3600f), Mathf.Floor(time / 60f) % 60f, Mathf.Floor(time) % 60f);
	}
}
