/*
 * Zooms two cameras together by tweening both orthographic sizes to one target, and switches a
 * Blur component on or off.
 */
using UnityEngine;

public class GameCamera : MonoBehaviour {
	[SerializeField] private Camera myCamera;
	[SerializeField] private Camera camera02;
	[SerializeField] private float zoomSpeed;
	private float targetCameraZoomSize;
	private float nowCameraZoomSize;
	private bool zoom;
	[SerializeField] private Blur blur;

	public void Reset() {
		Zoom(10.37f);
	}

	/// <summary>
	/// Each tween restarts from the camera's current size, so a zoom called mid-tween continues
	/// from where the size stands.
	/// </summary>
	public void Zoom(float size) {
		TweenOrthoSize tos = myCamera.GetComponent<TweenOrthoSize>();
		tos.from = myCamera.orthographicSize;
		tos.to = size;
		tos.ResetToBeginning();
		tos.PlayForward();

		tos = camera02.GetComponent<TweenOrthoSize>();
		tos.from = camera02.orthographicSize;
		tos.to = size;
		tos.ResetToBeginning();
		tos.PlayForward();
	}

	public void OpenBlurEffect() {
		blur.enabled = true;
	}

	public void CloseBlurEffect() {
		blur.enabled = false;
	}
}
