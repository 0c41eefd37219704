/*
 * Plays the animation of any collider tagged Enemy when it enters this object's trigger, and stops
 * it when it leaves.
 */
using UnityEngine;
[System.Serializable]
public class CheckIfInRadiusAndChangeAnimation : MonoBehaviour
{
	public void OnTriggerEnter(Collider other)
	{
		Debug.Log(other.name);
		if (other.gameObject.tag == "Enemy")
		{
			other.animation.Play();
		}
	}
	public void OnTriggerExit(Collider other)
	{
		if (other.gameObject.tag == "Enemy")
		{
			other.animation.Stop();
		}
	}
	public void Start()
	{
	}
	public void Update()
	{
	}
}
