using UnityEngine;

/// <summary>
/// A piece: its shape and size, and which prefab and material of the theme it was made from.
/// </summary>
public class Square : MonoBehaviour
{
	public SquareType squareType;
	public SquareSize squareSize;
	public int squarePrefabIndex;
	public int squareMaterialIndex;

	public void Initialize_Simple(Material material)
	{
		foreach (Renderer _renderer in GetComponentsInChildren<Renderer>())
		{
			_renderer.material = material;
		}
	}

	/// <summary>
	/// Moves the piece from one local position to another in the given time.
	/// </summary>
	public void MoveToPosition(Vector3 from, Vector3 to, float time)
	{
		TweenPosition _tweenPosition = GetComponent<TweenPosition>();
		_tweenPosition.from = from;
		_tweenPosition.to = to;
		_tweenPosition.duration = time;
		_tweenPosition.ResetToBeginning();
		_tweenPosition.PlayForward();
	}
}
