using UnityEngine;

/// <summary>
/// Per theme (counted from 1): the grid's materials and mesh, and the base floor under the tower.
/// </summary>
public class GameThemeController : MonoBehaviour
{
	[SerializeField]
	GridsManager gridsManager;
	[SerializeField]
	Material[] floor00Materials;
	[SerializeField]
	Material[] floorOtherMaterials;
	[SerializeField]
	Mesh[] gridMeshes;
	[SerializeField]
	GameObject[] baseFloors;

	public void SetTheme(int theme)
	{
		gridsManager.SetAllGridsMaterialAndMesh(floor00Materials[theme - 1], floorOtherMaterials[theme - 1], gridMeshes[theme - 1]);
		for (int i = 0; i < baseFloors.Length; i++)
		{
			baseFloors[i].SetActive(i == theme - 1);
		}
	}

	public void SetBaseFloorLayer(int theme, int layer)
	{
		baseFloors[theme - 1].layer = layer;
	}
}
