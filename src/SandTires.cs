/*
 * Swaps every tire's mesh collider for a sphere collider once tagged tires appear, then scales
 * each sphere radius down by the tire's x scale.
 */
using UnityEngine;
using System.Collections;

public class SandTires : MonoBehaviour {

	void Start ()
	{
		StartCoroutine("FindTires");

	}

	IEnumerator FindTires()
	{
		while(GameObject.FindWithTag("Tire") == null)
		{
			yield return new WaitForEndOfFrame();
		}

		foreach(GameObject gO in GameObject.FindGameObjectsWithTag("Tire"))
		{
			gO.GetComponent<MeshCollider>().enabled = false;
			gO.AddComponent<SphereCollider>();
		}

		yield return new WaitForSeconds(0.2f);

		foreach(GameObject gO in GameObject.FindGameObjectsWithTag("Tire"))
		{
			// With an x scale of 2, a radius of 0.5 becomes 0.25.
			gO.GetComponent<SphereCollider>().radius *= (1f/gO.transform.localScale.x);
		}

	}
}
