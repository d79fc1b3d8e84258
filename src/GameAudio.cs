/*
 * Plays the floor-up and square-placed clips as one-shots through a single AudioSource, all three
 * wired by SceneBuilder.
 */
using UnityEngine;

public class GameAudio : MonoBehaviour
{
	[SerializeField]
	AudioSource audioSource;
	[SerializeField]
	AudioClip floorUpClip;
	[SerializeField]
	AudioClip putDownSquareClip;

	public void PlayFloorUpSound()
	{
		audioSource.PlayOneShot(floorUpClip);
	}

	public void PlayPutDownSquareSound()
	{
		audioSource.PlayOneShot(putDownSquareClip);
	}
}
