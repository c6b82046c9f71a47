using UnityEngine;

/// <summary>
/// Holds the per-part vertex and colour buffers that ImpactMeshDeform edits, plus the originals
/// used to undo damage.
/// </summary>
public class DeformMesh : MonoBehaviour {

	public MeshFilter deformMesh;
	MeshCollider thisCol;
	public Vector3 bendDirection = new Vector3(0, 1, 0);
	public float bendDistance = 0.3f;
	public float maxBend = 1f;
	public bool bend;
	public bool joint;
	public bool hasLights;
	[HideInInspector]
	public Vector3 center;
	[HideInInspector]
	public Vector3[] meshVerts;
	[HideInInspector]
	public Vector3[] originalVerts;
	[HideInInspector]
	public int amountOfVerts;
	[HideInInspector]
	public Color[] colorsArray;
	[HideInInspector]
	public Color[] originalColors;
	[HideInInspector]
	public bool ready;
	[HideInInspector]
	public bool seperated;
	public bool useVertexShader;
    public bool useCollisionMesh;
    [HideInInspector]
	public float totalDamage;

	Transform parent;

	void Start () {

		//Get the needed components and store the original vert information.
		deformMesh = GetComponent<MeshFilter>();
		thisCol = GetComponent<MeshCollider> ();
		// Reading mesh makes a per-object copy of the mesh, so dents on one part never touch the
		// shared asset.
		meshVerts = deformMesh.mesh.vertices;
		originalVerts = new Vector3[meshVerts.Length];
		amountOfVerts = meshVerts.Length;
		colorsArray = deformMesh.mesh.colors;
		originalColors = new Color[colorsArray.Length];
		// originalVerts keeps a separate copy so later edits to meshVerts can be rolled back in
		// ResetMesh.
		System.Array.Copy(deformMesh.mesh.vertices, originalVerts, deformMesh.mesh.vertices.Length);
		System.Array.Copy(deformMesh.mesh.colors, originalColors, deformMesh.mesh.colors.Length);
		center = deformMesh.mesh.bounds.center;
		parent = transform.parent;

		// ImpactMeshDeform skips this part until ready is set, so no dent lands before the buffers
		// exist.
		ready = true;

	}

	public bool setCollisionMesh;					//Makes it so that this object will set it's collision mesh to itself.
													//Useful when adding seperate meshs as children. It can save you from
													//having to set the collider in the inspector and then remove, add again
													//in inspector if you mis-placed a vertex outside the trigger of the mesh.

	public void Seperate () {
		// Detaching gives the part its own Rigidbody so it falls freely, with its collider
		// switched on.
		Rigidbody thisBody = gameObject.AddComponent<Rigidbody>();
		thisBody.interpolation = RigidbodyInterpolation.Interpolate;
		// The collider mesh is refreshed 0.1 seconds later.
		Invoke ("UpdateCollision", 0.1f);
		thisCol.enabled = true;
		transform.parent = null;
		// Layer 0 is the default layer; ResetMesh puts the part back on layer 8.
		gameObject.layer = 0 ;
		seperated = true;
		ready = false;
	}

    public void UpdateCollision() {
        thisCol.sharedMesh = deformMesh.sharedMesh;
    }

	/// <summary>
	/// Inactive objects are skipped, so a part hidden during reset keeps its dents and stays
	/// separated.
	/// </summary>
	public void ResetMesh () {
		if (!gameObject.activeSelf) {
			return;
		}

        System.Array.Copy(originalVerts, meshVerts, deformMesh.mesh.vertices.Length);
        System.Array.Copy(originalColors, colorsArray, deformMesh.mesh.colors.Length);

        deformMesh.mesh.vertices = meshVerts;
        deformMesh.mesh.colors = colorsArray;

        deformMesh.mesh.RecalculateBounds();
        // Destroy runs at the end of the frame, so the added Rigidbody lingers briefly after
        // reparenting.
        Destroy (GetComponent<Rigidbody>());
        
		transform.parent = parent;
        transform.localPosition = Vector3.zero;
        transform.localEulerAngles = Vector3.zero;
        thisCol.enabled = false;

        seperated = false;
        totalDamage = 0;
        gameObject.layer = 8;

        ready = true;
    }

	[ExecuteInEditMode]
	public void OnDrawGizmos () {
		// One-shot editor helper: ticking setCollisionMesh copies the render mesh into the
		// MeshCollider and clears the flag.
		if (setCollisionMesh) {
			print ("Setting Collision Mesh On: " + gameObject.name);
			deformMesh = GetComponent<MeshFilter>();
			thisCol = GetComponent<MeshCollider> ();
			thisCol.sharedMesh = deformMesh.sharedMesh;
			setCollisionMesh = false;
		}

	}
}
