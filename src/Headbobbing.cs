/*
 * Moves this object vertically on a sine wave around midpoint, advancing the phase by bobbingSpeed
 * each frame rather than each second.
 */
using UnityEngine;
[System.Serializable]
public class Headbobbing : MonoBehaviour
{
	private float timer;
	public float bobbingSpeed = 0.18f;
	public float bobbingAmount = 0.2f;
	public float midpoint = 2;
	public void Update()
	{
		float value = 0;
		float waveSlice = 0;
		float h = Input.GetAxis("Horizontal");
		// Because v is fixed at 1, totalAxes always clamps to 1, so horizontal input never changes
		// the bob amplitude.
		float v = 1f;
		waveSlice = Mathf.Sin(timer);
		timer = timer + bobbingSpeed;
		if (timer > Mathf.PI * 2)
		{
			timer = timer - (Mathf.PI * 2);
		}
		if (waveSlice != 0)
		{
			float translateChange = waveSlice * bobbingAmount;
			float totalAxes = Mathf.Abs(h) + Mathf.Abs(v);
			totalAxes = Mathf.Clamp(totalAxes, 0, 1);
			translateChange = totalAxes * translateChange;
			value = midpoint + translateChange;
		}
		else
		{
			value = midpoint;
		}
		transform.localPosition = new Vector3(transform.localPosition.x, value, transform.localPosition.z);
	}
}
