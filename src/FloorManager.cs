using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the floors built.
/// </summary>
public class FloorManager : MonoBehaviour
{
	List<GameObject> floors = new List<GameObject>();

	public void AddFloor(GameObject floor)
	{
		floors.Add(floor);
	}
}
