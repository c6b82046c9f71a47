using UnityEngine;
using System.Collections;

/// <summary>
/// Turns the truck's impacts into dents, vertex darkening, headlight fading, particles, camera
/// shake and parts breaking off.
/// </summary>
public class ImpactMeshDeform : MonoBehaviour {

    //The meshes are set by SetMeshes during its start function
    public Rigidbody rigidBody;
    public DeformMesh[] meshes;

    public bool deformCollisionMeshes;              //Should the collision meshes be updated as the mesh deforms

    //These are used to determine if things like bones or joints in the truck should break
    public float jointSepStrength;
    Vector3 startVelocity;
    Vector3 startAVelocity;

    //Collisions with objects of this tag don't deform
    public string ignoreTag;

    public bool useParticles;               //Should it emit particles on impact
    public ParticleSystem[] particles;      //The system to emit particles from
    public float pMult;                     //Per unit multiplier for particle emission 

    bool ready;
    Transform thisTransform;

    public float strength = 0.4f;           //The strength of the deformation if the velocity is at 1
    public float deformSize = 1f;           //How far should that deformation reach out
    public float bendDeformSize = 2f;       //How far is the bending effect enabled
    public float damageThreshold = 1f;      //The correct strength to deform
    public float vertexColorSensitivity = 0.1f;     //The amount to multiply the color difference from the impact strength
    bool canDeform = true;
    public float amountOfDamage;

    //Headlight options
    public CameraFollowCollision cam;
    public Light headLight;                         //The light to effect
    public float headlightBreakDistance;            //Distance the impact must have to effect the headlight
    public float headlightDamage;                   //How much damage to do to the light
    Color startColor;

    void Start() {
        // Negated once so the deform maths below pushes vertices inward; calling Start again would
        // flip it back.
        strength = -strength;
        thisTransform = rigidBody.transform;
        if(headLight)
		    startColor = headLight.color;
    }

	void Update () {
        //Update the velocity at the start of the frame to be used when there is a collision at the end of the frame.
        //This solved the veclocity being zero or that values being skewed during collisions.
        StartCoroutine (UpdateVelocity(rigidBody.velocity, rigidBody.angularVelocity));

	}

    IEnumerator UpdateVelocity (Vector3 startVel, Vector3 startRotVel) {
        yield return new WaitForSeconds(0.05f);
        startVelocity = startVel;
        startAVelocity = startRotVel;
        //Updated the velocity vectors from the start of the frame.
    }

    //Get the collision and check where the collission happens. if there is an opportunity to deform start the deformation routine
    void OnCollisionEnter(Collision collider) {

        if (collider.gameObject.tag != ignoreTag) {
            //Find the collision position for the joint detection
            Vector3 colPos = Vector3.zero;
            // Averaging all contact points gives one impact centre; a collision with zero contacts
            // would divide by zero and give NaN.
            for (int contact = 0; contact < collider.contacts.Length; contact++) {
                colPos += collider.contacts[contact].point;
            }
            colPos /= collider.contacts.Length;

            // A kinematic body has no useful velocity of its own, so the relative collision
            // velocity is used instead.
            if (!rigidBody.isKinematic)
				StartCoroutine (AfterCollisionEnter(startVelocity, startAVelocity, collider, colPos));		//Wait for the script to finish so that the velocity is correct
			else
				StartCoroutine (AfterCollisionEnter(collider.relativeVelocity, collider.relativeVelocity, collider, colPos));		//Wait for the script to finish so that the velocity is correct
            
        }
    }

    IEnumerator AfterCollisionEnter (Vector3 startVel, Vector3 startRotVel, Collision collider, Vector3 worldPoint) {

		// This check runs before the wait, so a collision queued just before Reset still deforms
		// afterwards.
		if (!canDeform) {
			yield break;
		}

        yield return new WaitForSeconds(0.02f);                     //Wait for at least a tick so that the velocity is not zero from setting kinematic mode
        // Impact strength is the change in velocity across the hit, not the speed itself; changes
        // below damageThreshold are ignored.
        Vector3 colStrength = rigidBody.velocity - startVel;
		if (colStrength.magnitude < damageThreshold ) {
			yield break;
		}

        //Breaking the headlight
        if(headLight && Vector3.Distance(worldPoint, headLight.transform.position) < headlightBreakDistance) {
            // The same amount is taken from each channel each hit, so repeated nearby impacts
            // darken the light towards black.
            float fadeAmount = headlightDamage * colStrength.magnitude;
            Color newColor = new Color(headLight.color.r - fadeAmount, headLight.color.g - fadeAmount, headLight.color.b - fadeAmount, 1);
            headLight.color = newColor;
        }

        //Emit explosion particles
        if (useParticles) {
            // Only the first system is moved to the impact point; the others emit wherever they
            // already are.
            particles[0].transform.position = worldPoint;
            for(int i = 0; i < particles.Length; i++) {
                // With pMult 10, an impact strength of 2.4 emits 24 particles from each system.
                particles[i].Emit(Mathf.RoundToInt(colStrength.magnitude * pMult));
            }
        }

        amountOfDamage += colStrength.magnitude;

        //Deform all the meshes if there is a deform mesh script on the object.
        for (int m = 0; m < meshes.Length; m++) {

            Vector3 meshSpaceVertex = meshes[m].transform.InverseTransformPoint(worldPoint);          //The world position of the collision, but in the space of the mesh
            Vector3 deformVert = meshes[m].transform.InverseTransformDirection(colStrength);            //The collision direction in the space of the mesh

            // The camera shakes once per mesh, so more meshes mean repeated shakes for one impact.
            if (!rigidBody.isKinematic)
                cam.ShakeCam(colStrength.magnitude);

            if (meshes[m].ready && !meshes[m].seperated) {
                bool sep = false;                   //Has this mesh been seperated
                float maxDist = 0;                 //The farthest distance of a vertex, this is used for the joint breaking force
                for (int v = 0; v < meshes[m].amountOfVerts; v++) {

                    //Bending stuff only, this moves a mesh in the direction that was selected in teh inspector.
                    float meshDistance = Vector3.Distance(meshSpaceVertex, meshes[m].meshVerts[v]);
                    // Bending shifts whole bands of vertices near the mesh centre in the
                    // inspector-chosen direction, scaled by impact strength.
                    if (meshes[m].bend && meshDistance <= bendDeformSize) {
                        if (meshes[m].bendDirection.x != 0 && Mathf.Abs(meshes[m].meshVerts[v].y - meshes[m].center.y) < meshes[m].bendDistance) {
                            meshes[m].meshVerts[v] += Vector3.right * (meshes[m].bendDirection.x * colStrength.magnitude);
                        }
                        if (meshes[m].bendDirection.y != 0 && Mathf.Abs(meshes[m].meshVerts[v].x - meshes[m].center.x) < meshes[m].bendDistance) {
                            meshes[m].meshVerts[v] += Vector3.up * (meshes[m].bendDirection.y * colStrength.magnitude);
                        }
                        if (meshes[m].bendDirection.z != 0 && Mathf.Abs(meshes[m].meshVerts[v].y - meshes[m].center.y) < meshes[m].bendDistance) {
                            meshes[m].meshVerts[v] += Vector3.forward * (meshes[m].bendDirection.z * colStrength.magnitude);
                        }
                     }
                     //Center of the mesh vs the center of the collision distance
                    if (meshDistance <= deformSize) {
                        // distanceInverse is 0 at the impact point and 1 at deformSize, so
                        // strEffected falls linearly from full strength to 0.
                        float distanceInverse = meshDistance / deformSize;              //Inversed so that closer to the deform point the more defomation there will be
                        // With strength -0.4 and a vertex halfway out, strEffected is -0.4 + 0.2 =
                        // -0.2.
                        float strEffected = this.strength - (this.strength * distanceInverse);
                        // maxDist keeps the largest absolute distance, whatever the sign of
                        // strength.
                        if (Mathf.Abs(strEffected * deformVert.magnitude) > maxDist) {         //Set the max collision event distance for breaking joints
                            maxDist = Mathf.Abs(strEffected * deformVert.magnitude);
                        }
                        //Set the vertex to the new deformation location
                        float newX = meshes[m].meshVerts[v].x - deformVert.x * strEffected;
                        float newY = meshes[m].meshVerts[v].y - deformVert.y * strEffected;
                        float newZ = meshes[m].meshVerts[v].z - deformVert.z * strEffected;


                        meshes[m].meshVerts[v] = new Vector3(newX, newY, newZ);

                        //This will make black vertex color deformation normalized to whatever color it is at the start of the simulation.
                        //This will allow it to keep the correct shading.
                        //It has to recalculate the max darkness took at any give time. The meshes use alpha because alpha at 1 means mesh bending, else the alpha is zero so it has no use 
                        if (meshes[m].useVertexShader) {
                            // Only red is kept and darkened; green, blue and alpha are forced to 0
                            // on every hit.
                            meshes[m].colorsArray[v] = new Color(
                                                            Mathf.Clamp01(meshes[m].colorsArray[v].r - (colStrength.magnitude * vertexColorSensitivity)),
                                                            0,
                                                            0,
                                                            0);
                        }
                    }

                }

                //Seperate if this has a joint that is the correct strenght for seperation, this will seperate the mesh from the truck body, but have the two seperate mesh colliders
                if (!meshes[m].seperated && meshes[m].joint && Mathf.Abs(maxDist) > jointSepStrength) {
                    meshes[m].Seperate();
                    sep = true;
                    if (meshes[m].hasLights) {
                        headLight.color = Color.black;      //Destroy the lights as well if the hood is seperated.
                    }
                }
                meshes[m].totalDamage += colStrength.magnitude;

                //Update the mesh vertices
                meshes[m].deformMesh.mesh.vertices = meshes[m].meshVerts;
                meshes[m].deformMesh.mesh.RecalculateBounds();
                if (meshes[m].useVertexShader) {
                    meshes[m].deformMesh.mesh.colors = meshes[m].colorsArray;
                }
                if (meshes[m].useCollisionMesh) {
                    meshes[m].UpdateCollision();
                }

            }
        }
    }

    //When a seperated mesh is picked up, reset all the meshes to their original positions
    public void Reset() {
		// canDeform blocks new deformation while the parts are being restored.
		canDeform = false;
        for (int i = 0; i < meshes.Length; i++) {
            meshes[i].ResetMesh();
        }
        amountOfDamage = 0;
		canDeform = true;
        if (headLight)
            headLight.color = startColor;
    }
}
