using UnityEngine;

/// <summary>
/// One cell of the 6 x 6 grid: whether a square occupies it or it was given up, the run counts
/// GridsManager marks on it, and its shown part, collider and up/down tween.
/// </summary>
public class Grid : MonoBehaviour
{
	public bool occupy;
	public bool abandoned;
	public bool wasChecked;
	public int horizontalSuccessiveCount;
	public int verticalSuccessiveCount;

	[SerializeField]
	GameObject gridGO;

	/// <summary>
	/// A free cell counts itself, so both runs start at 1.
	/// </summary>
	public void ClearGridCheckInfo()
	{
		horizontalSuccessiveCount = 1;
		verticalSuccessiveCount = 1;
		wasChecked = false;
	}

	public void Occupy()
	{
		occupy = true;
	}

	public void Abandoned()
	{
		abandoned = true;
		HideGridGO();
	}

	public void Reset()
	{
		occupy = false;
		abandoned = false;
		ShowGridGO();
	}

	public void SetGrid(bool occupy, bool abandoned)
	{
		this.occupy = occupy;
		this.abandoned = abandoned;
		gridGO.SetActive(!abandoned);
	}

	/// <summary>
	/// Occupied and not abandoned, so the ShowGrids that follows frees the cell.
	/// </summary>
	public void Perfect()
	{
		occupy = true;
		abandoned = false;
	}

	public void ShowGridGO()
	{
		gridGO.SetActive(true);
	}

	public void HideGridGO()
	{
		gridGO.SetActive(false);
	}

	public void OpenCollider()
	{
		GetComponent<Collider>().enabled = true;
	}

	public void CloseCollider()
	{
		GetComponent<Collider>().enabled = false;
	}

	public void PlayDown()
	{
		GetComponent<TweenPosition>().PlayForward();
	}

	public void PlayUp()
	{
		GetComponent<TweenPosition>().PlayReverse();
	}

	public void SetMaterial(Material newMaterial)
	{
		gridGO.GetComponent<Renderer>().material = newMaterial;
	}

	public void SetMaterialAndMesh(Material newMaterial, Mesh newMesh)
	{
		SetMaterial(newMaterial);
		gridGO.GetComponent<MeshFilter>().mesh = newMesh;
	}
}
