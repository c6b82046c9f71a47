/*
 * Spawns a gridX by gridZ block of cube copies at Start, spaced gridSpacing apart on x and z from
 * startPos, all parented under this object.
 */
using UnityEngine;

public class Grid : MonoBehaviour {

	public Vector3 startPos;
	public int gridX, gridZ;
	public int gridSpacing;

	public GameObject cube;

	void Start () {
		for (int i = 0; i < gridZ; i++) {
			for (int j = 0; j < gridX; j++) {
				GameObject clone = Instantiate(cube, new Vector3(startPos.x + j*gridSpacing, startPos.y, startPos.z + i*gridSpacing), Quaternion.identity);
				clone.transform.parent = transform;
			}
		}
	}
	

	void Update () {
	
	}
}
