/*
 * Stores one square's local position and its material and prefab indices, taken from the object's
 * transform and Square component or passed in directly. The class is Serializable, so Unity's
 * serializer can store it in fields and lists.
 */
using UnityEngine;

[System.Serializable]
public class SqaureRecordInfo
{
	public Vector3 localPosition;
	public int squareMaterialIndex;
	public int squarePrefabIndex;

	public SqaureRecordInfo(GameObject square)
	{
		localPosition = square.transform.localPosition;
		Square _square = square.GetComponent<Square>();
		squareMaterialIndex = _square.squareMaterialIndex;
		squarePrefabIndex = _square.squarePrefabIndex;
	}

	public SqaureRecordInfo(Vector3 localPosition, int squareMaterialIndex, int squarePrefabIndex)
	{
		this.localPosition = localPosition;
		this.squareMaterialIndex = squareMaterialIndex;
		this.squarePrefabIndex = squarePrefabIndex;
	}
}
