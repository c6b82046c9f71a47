/*
 * Paints white each mesh vertex whose world-space normal points upward at all, starting from the
 * mesh's original colours each time.
 */
using UnityEngine;

public class NormalsColorTest : MonoBehaviour
{
    public MeshFilter filter;
    Color32[] startColors;
    // Start is called before the first frame update
    void Start()
    {
        startColors = filter.mesh.colors32;
        SetSnow();
    }
    void SetSnow()
    {
        filter.mesh.colors32 = startColors;
        filter.mesh.RecalculateBounds();
        Color32[] newColors = filter.mesh.colors32;

        for (int i = 0; i < filter.mesh.vertices.Length; i++)
        {            
            Vector3 dir = this.transform.TransformDirection(filter.mesh.normals[i]).normalized;
            // A dot product above zero means any upward tilt, so even a nearly vertical face
            // counts.
            if (Vector3.Dot(dir, Vector3.up) > 0)
            {
                newColors[i] = Color.white;
            }
        }
        filter.mesh.colors32 = newColors;
    }
}
