/*
 * Holds a truck's shop and description values and its meshes. When setMeshes is ticked,
 * OnDrawGizmos rebuilds alternateMeshes from meshFilters once, making one entry per mesh after the
 * first that holds its deform mesh twice, then clears the flag.
 */
using UnityEngine;

public class TruckStats : MonoBehaviour
{

    public string manufacturer;

    public string name;

    public float rearAxlePosition;

    public float hoodLength;

    public int engineSpeed;
    public int enginePower;
    public int price;

    public float realCost;

    public Mesh mainMesh;

    public Mesh offroadMesh;
    public SetMeshes meshFilters;

    [System.Serializable]
    public struct alternateMesh
    {
        public Mesh[] meshes;
    }
    public alternateMesh[] alternateMeshes;
    public bool setMeshes;
    [ExecuteInEditMode]
    public void OnDrawGizmos()
    {
        if (setMeshes)
        {
            // Three entries in meshFilters.meshes give two alternates, from indices 1 and 2.
            alternateMeshes = new alternateMesh[meshFilters.meshes.Length - 1];
            for (int i = 0; i < alternateMeshes.Length; i++)
            {
                alternateMeshes[i].meshes = new Mesh[2];
                alternateMeshes[i].meshes[0] = meshFilters.meshes[i + 1].deformMesh.sharedMesh;
                alternateMeshes[i].meshes[1] = meshFilters.meshes[i + 1].deformMesh.sharedMesh;
            }
            setMeshes = false;
        }
    }
}
