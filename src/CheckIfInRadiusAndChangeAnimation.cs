using UnityEngine;
[System.Serializable]
public class CheckIfInRadiusAndChangeAnimation : MonoBehaviour
{
	public void OnTriggerEnter(Collider Bam)
	{
		Debug.Log(Bam.name);
		// Every entering collider is logged, but only Enemy-tagged ones get their animation
		// played.
		if (Bam.gameObject.tag == "Enemy")
		{
			Bam.animation.Play();
		}
	}
	public void OnTriggerExit(Collider Bam)
	{
		if (Bam.gameObject.tag == "Enemy")
		{
			Bam.animation.Stop();
		}
	}
	public void Start()
	{
	}
	public void Update()
	{
	}
}
