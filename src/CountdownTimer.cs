/*
 * Counts down from startCount, shows the remaining seconds to one decimal in the attached GUIText,
 * and sets a done flag at zero; Start begins it automatically.
 */
using UnityEngine;
[System.Serializable]
public class CountdownTimer : MonoBehaviour
{
	public float startCount = 20;
	private bool done = false;
	private float count;
	private bool started = false;
	public CountdownTimer()
	{
		count = startCount;
	}
	public bool isDone()
	{
		return done;
	}
	public void startTimer()
	{
		started = true;
		done = false;
	}
	public void resetTimer()
	{
		count = startCount;
	}
	public void setTime(float time)
	{
		startCount = time;
		count = startCount;
	}
	public void pauseTimer()
	{
		started = false;
	}
	public void stopTimer()
	{
		started = false;
		count = startCount;
	}
	public void Awake()
	{
		// Resets count again here because inspector values for startCount are applied after the
		// constructor runs.
		count = startCount;
	}
	public void Start()
	{
		startTimer();
	}
	public void Update()
	{
		if (started)
		{
			count -= Time.deltaTime;
			if (count <= 0)
			{
				// Count is set back to startCount before the text is written, so the finishing
				// frame shows the full time.
				resetTimer();
				started = false;
				done = true;
			}
			guiText.text = count.ToString("F1") + " seconds.";
		}
		else
		{
			guiText.text = string.Empty;
		}
	}
}
