using UnityEngine;

/// <summary>
/// Turns the camera rig round the tower while a finished tower is shown.
/// </summary>
public class CameraRotate : MonoBehaviour
{
	[SerializeField]
	float speed = 10f;

	bool isRotating;

	public void Rotate()
	{
		isRotating = true;
	}

	public void Reset()
	{
		isRotating = false;
		transform.localEulerAngles = new Vector3(0, 0, 0);
	}

	void Update()
	{
		if (isRotating)
		{
			transform.localEulerAngles = new Vector3(0, (transform.localEulerAngles.y + speed * Time.deltaTime) % 360f, 0);
		}
	}
}
