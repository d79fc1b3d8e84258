using UnityEngine;

/// <summary>
/// Fades the alpha of its renderer's material to `to` in `duration` seconds.
/// </summary>
public class TransparentControl : MonoBehaviour
{
	public float to;
	public float duration;

	float from;
	float time;
	bool isPlaying;

	public void Play()
	{
		from = GetComponent<Renderer>().material.color.a;
		time = 0;
		isPlaying = true;
	}

	void Update()
	{
		if (isPlaying)
		{
			time += Time.deltaTime;
			float _factor = time >= duration ? 1 : time / duration;
			Color _color = GetComponent<Renderer>().material.color;
			_color.a = from + (to - from) * _factor;
			GetComponent<Renderer>().material.color = _color;
			isPlaying = _factor < 1;
		}
	}
}
