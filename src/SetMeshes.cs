using UnityEngine;

public class SetMeshes : MonoBehaviour {

    public DeformMesh[] meshes;                 //Mesh deformation scripts on the parts with meshes
    public ImpactMeshDeform mainDeformScipt;    //The script with the collision logic

	void Start () {
        // Runs in Start; the meshes stay unassigned until then, so collisions processed earlier
        // see the inspector value.
        mainDeformScipt.meshes = meshes;        //Sets the meshes in the collision script for the meshes selected here to be updated
	}
}
