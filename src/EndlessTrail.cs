/*
 * Lays trail pieces end to end ahead of the truck. Once a second, if the truck is within
 * distAheadToSpawn of the next spawn point, one piece from the current group's pool is
 * instantiated there. Each piece's first child gives the position and rotation for the next piece,
 * and spawnedPieces keeps a fixed-size window that destroys the oldest piece once full.
 */
using UnityEngine;
using System.Collections.Generic;

public class EndlessTrail : MonoBehaviour
{
	public Transform truck;
	public float distAheadToSpawn;

    public trailGroup[] trailGroups;
    [System.Serializable]
	public struct trailGroup
	{
		public int distance;
		public GameObject[] trailPieces;
		public GameObject[] obstacles;
		public float obstacleDensity;
	}

	Vector3 spawnLocation;
	Vector3 spawnRotation = new Vector3(-90, 0, 0);
	int currentGroup;
	public List<GameObject> spawnedPieces;
	int amountSpawned;

	void Start()
	{
		InvokeRepeating("CheckDist", 0, 1);
	}
	void CheckDist()
	{
		if (Vector3.Distance(truck.position, spawnLocation) < distAheadToSpawn)
		{
			SpawnNew();
		}
	}
	void SpawnNew()
	{


		// Distance is measured in a straight line from the origin, and at most one group is
		// advanced per spawn; the last group stays once reached.
		if (currentGroup < trailGroups.Length - 1 && Vector3.Distance(Vector3.zero, spawnLocation) > trailGroups[currentGroup].distance)
		{
			currentGroup++;
		}

		int index = Random.Range(0, trailGroups[currentGroup].trailPieces.Length);

		GameObject spawnedTrail = Instantiate(trailGroups[currentGroup].trailPieces[index], spawnLocation, Quaternion.Euler(spawnRotation), transform);

		// Every trail piece prefab needs a child at index 0 marking its exit point.
		spawnLocation = spawnedTrail.transform.GetChild(0).position;
		spawnRotation = spawnedTrail.transform.GetChild(0).eulerAngles;

		spawnedTrail.name = amountSpawned.ToString();

		// With three slots, pieces 0 to 2 fill them; piece 3 destroys piece 0 and shifts the
		// others down one slot.
		if (amountSpawned < spawnedPieces.Count)
		{
			spawnedPieces[amountSpawned] = spawnedTrail;
		}
		else
		{
			Destroy(spawnedPieces[0]);

			for (int i = 1; i < spawnedPieces.Count; i++)
			{
				spawnedPieces[i - 1] = spawnedPieces[i];
			}

			spawnedPieces[spawnedPieces.Count - 1] = spawnedTrail;
		}


		amountSpawned++;
	}
}
