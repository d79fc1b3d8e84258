// Stand-in for two Unity Standard Assets scripts: CombineChildren (merges child meshes) and Blur
// (a camera image effect). Both are renderer work, so they do nothing here.
using UnityEngine;

public class CombineChildren : MonoBehaviour
{
	public void Combine()
	{
	}
}

public class Blur : MonoBehaviour
{
}
