/*
 * Copies the inspector's solverCount into this object's Rigidbody solver iterations once, at
 * start.
 */
using UnityEngine;

public class ChangeSolverIterationCount : MonoBehaviour {
    public int solverCount;

	// Use this for initialization
	void Start () {
        GetComponent<Rigidbody>().solverIterations = solverCount;
	}
}
