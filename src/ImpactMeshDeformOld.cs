/*
 * Dents a mesh on collision. Each contact pushes the vertices within deformSize of the contact
 * point along the collision's relative velocity, by an impact amount that falls off linearly with
 * distance. Setup is staggered: LateStart, after 0.2s, caches the vertices, rigidbody, optional
 * hood and colors and enables deformation; originalStuffs snapshots the originals that Reset
 * restores. A child named Hood can also dent, be lifted, and be tipped with iTween, after which
 * returnHood eases it back. When useVertexShader is set, hits darken the vertex colors.
 */
using UnityEngine;

public class ImpactMeshDeformOld : MonoBehaviour {

	public MeshFilter deformMesh;
	public float strength;
	public float nonRigidbodyMultiplyer, rigidbodyMultiplier;
	public float deformSize;
	Vector3[] meshVerts;
	Vector3[] originalVerts;
	int amountOfVerts;


	public Transform thisTransform;
	Rigidbody thisRigidbody;

	float thisMass;
	float impact;

	public string ignoreTag;
	public bool useParticles;
	public ParticleSystem[] particles;
	public bool useSpecificMultiplier;
	public string multiplierTag;
	public float specificMultiplier;
	public bool useSeperateHood;
	public float hoodUpMoveDeformSize;
	MeshFilter hoodMesh;
	int amountOfHoodVerts;
	Vector3[] hoodVerts;
	Vector3[] originalHoodVerts;
	public float hoodMoveUpAmount, minDistanceForUpMove;
	public bool useItweenMovement;
	public float moveAmount;
	public float hoodUpMax;
	float totalHoodUp;
	float farthestHoodX;
	public bool useVertexShader;
	Color[] colorsArray, originalColor;
	public Color[] hoodColorsArray, originalHoodColor;
	bool canDeform;
	public float amountOfDamage;
	public CameraFollowCollision cam;

	// Use this for initialization
	void Start () {

		// The 0.01s gap runs originalStuffs after LateStart, which it needs, because it copies
		// colorsArray and reads hoodMesh. Collisions before LateStart are ignored because
		// canDeform is still false.
		Invoke ("LateStart", .2f);
		Invoke ("originalStuffs", .21f);

	}

	void originalStuffs () {
		originalVerts = new Vector3[deformMesh.mesh.vertices.Length];
		System.Array.Copy (deformMesh.mesh.vertices, originalVerts, originalVerts.Length);
		if (useVertexShader) {
			originalColor = new Color[colorsArray.Length];
			System.Array.Copy (colorsArray, originalColor, originalColor.Length);		
		}
		if (useSeperateHood == true) { 

			originalHoodVerts = new Vector3[hoodMesh.mesh.vertices.Length];
			originalHoodColor = new Color[hoodColorsArray.Length];
			System.Array.Copy (hoodMesh.mesh.vertices, originalHoodVerts, originalHoodVerts.Length);						
			System.Array.Copy (hoodColorsArray, originalHoodColor, originalHoodColor.Length);		
		}
	}

	void LateStart () {
		// Mesh.vertices returns a copy, so dents made in meshVerts show only when the array is
		// written back at the end of OnCollisionEnter.
		meshVerts = deformMesh.mesh.vertices;
		amountOfVerts = meshVerts.Length;
		thisRigidbody = GetComponent<Rigidbody> ();
		thisMass = GetComponent<Rigidbody> ().mass;
		if (useSeperateHood == true) {
			// The hood must be a child named Hood under deformMesh's transform.
			hoodMesh = deformMesh.transform.Find ("Hood").GetComponent<MeshFilter> ();
			hoodVerts = hoodMesh.mesh.vertices;
			amountOfHoodVerts = hoodVerts.Length;
		}
		if (useVertexShader == true) {
			colorsArray = deformMesh.mesh.colors;
			if (useSeperateHood == true) {
				hoodColorsArray = hoodMesh.mesh.colors;
			}
		}
		canDeform = true;
	}

	public void Reset () {
		canDeform = false;
		deformMesh.mesh.vertices = originalVerts;
		if (useSeperateHood == true) {
			hoodMesh.mesh.vertices = originalHoodVerts;
		}
		deformMesh.mesh.RecalculateBounds ();
		if (useSeperateHood == true) {
			hoodMesh.mesh.RecalculateBounds ();
		}
		if (useVertexShader == true) {
			System.Array.Copy (originalColor, colorsArray, colorsArray.Length);
			if (useSeperateHood == true) {
				System.Array.Copy (originalHoodColor, hoodColorsArray, hoodColorsArray.Length);
				hoodMesh.mesh.colors = hoodColorsArray;
			}
			deformMesh.mesh.colors = colorsArray;
		}
		// Re-reading is required: meshVerts still holds the dented positions, and the next hit
		// would write them back over the restored mesh.
		meshVerts = deformMesh.mesh.vertices;
		if (useSeperateHood == true) {
			hoodVerts = hoodMesh.mesh.vertices;
		}
		amountOfDamage = 0;
		canDeform = true;
	}
	
	void OnCollisionEnter (Collision collider)
	{
		if (canDeform) {
			Vector3 thisPoint = Vector3.zero;
			if (collider.gameObject.tag != ignoreTag && collider.gameObject.tag != "MainCamera") {

				// A hit by a rigidbody scores mass × strength × rigidbodyMultiplier, so mass 2,
				// strength 0.01 and multiplier 3 give 0.06; a hit on multiplierTag scales that
				// further. Other hits score nonRigidbodyMultiplyer × strength.
				if (collider.gameObject.GetComponent<Rigidbody> ()) {
					impact = collider.rigidbody.mass * strength * rigidbodyMultiplier;
					if (useSpecificMultiplier == true && collider.gameObject.tag == multiplierTag) {
						impact *= specificMultiplier; 
					}
				} else {
					impact = nonRigidbodyMultiplyer * strength;
				}
				// The relative speed drives the camera shake, the particle count, the color loss,
				// and amountOfDamage, which grows once per contact.
				float damagePower = collider.relativeVelocity.magnitude;
				cam.ShakeCam (damagePower);

				foreach (ContactPoint contact in collider.contacts) {
									
					thisPoint = contact.point;
					if (useParticles == true) {
						// Only the first particle system is moved to the contact, but every system
						// emits.
						particles [0].transform.position = contact.point;

						foreach (ParticleSystem system in particles) {
							system.Emit (Mathf.RoundToInt (collider.relativeVelocity.magnitude));
						}
					}
					//Transform transformed locally
					Vector3 localPoint = thisTransform.InverseTransformPoint (contact.point);
					//Transform the other ways
					Vector3 transformedVelocity = thisTransform.InverseTransformDirection (collider.relativeVelocity);		

					amountOfDamage += damagePower;
					//Run through every vertex
					for (int i = 0; i < amountOfVerts; i++) {	

						float distance = Vector3.Distance (localPoint, meshVerts [i]);

						// Falloff is linear: impact 0.06, deformSize 0.5 and distance 0.25 give
						// 0.03. With a local velocity y of 4, a vertex below the origin then drops
						// by 0.12.
						if (distance <= deformSize) {
							float distanceMove = distance / deformSize;			
							float amntToMove = impact - (impact * distanceMove);
						
							float xOffset = 1;
							// An axis is zeroed when the vertex coordinate and the local velocity
							// share a sign, so only vertices on the opposite side of the origin
							// move along that axis. A zero on either side keeps the offset at 1.
							if ((transformedVelocity.x < 0 && meshVerts [i].x < 0) || (transformedVelocity.x > 0 && meshVerts [i].x > 0)) { 
								xOffset = 0;					
							}					
							float yOffset = 1;
							if ((transformedVelocity.y < 0 && meshVerts [i].y < 0) || (transformedVelocity.y > 0 && meshVerts [i].y > 0)) { 
								yOffset = 0;					
							}
							float zOffset = 1;						
							if ((transformedVelocity.z < 0 && meshVerts [i].z < 0) || (transformedVelocity.z > 0 && meshVerts [i].z > 0)) { 
								zOffset = 0;					
							}

														
							meshVerts [i] = new Vector3 (meshVerts [i].x - ((transformedVelocity.x * amntToMove)*xOffset), meshVerts [i].y - ((transformedVelocity.y * amntToMove) * yOffset) , meshVerts [i].z - (transformedVelocity.z * amntToMove) * zOffset);											
							if (useVertexShader == true) {
								// Red drops by speed/45, so a speed of 9 takes 0.2 off, and green,
								// blue and alpha are set to 0.
								colorsArray [i] = new Color (colorsArray [i].r - damagePower / 45, 0, 0, 0);
							}
						}
					}
					if (useSeperateHood == true) {
						Vector3 hoodPoint = hoodMesh.transform.InverseTransformPoint (contact.point);
						// The hood tips to -|moveAmount × velocity y| about its local x over 0.2s,
						// then returnHood bounces it back to 0.
						iTween.RotateTo (hoodMesh.gameObject, iTween.Hash ("x", -Mathf.Abs (moveAmount * transformedVelocity.y), "isLocal", true, "easeType", "easeOutSine", "time", .2f, "OnCompleteTarget", this.gameObject, "OnComplete", "returnHood"));

						float farthestX = 0;
						for (int ii = 0; ii < amountOfHoodVerts; ii++) {						

							float distance = Vector3.Distance (hoodPoint, hoodVerts [ii]);
							float yDist = Mathf.Abs (hoodPoint.y - hoodVerts [ii].y);
							float xDist = Mathf.Abs (hoodPoint.x - hoodVerts [ii].x);
							if (xDist > farthestX) {
								farthestX = xDist;
							} 

							float m = 0;
							// m weights the lift. The first hit uses the formula below; later hits
							// use xDist as a share of the last hit's farthest x, folded to peak at
							// half, so 0.3 gives 0.6 and 0.8 gives 0.4, and the result is clamped
							// to 0..1.
							if (farthestHoodX == 0) {
								m = hoodUpMoveDeformSize - (xDist  / hoodUpMoveDeformSize) + .2f;
							} else {
								m = xDist / farthestHoodX;
								if (m > .5f) {
									m = 1 - m;
								}
								m *= 2;
							}
							m = Mathf.Clamp (m, 0, 1);
							if (distance <= deformSize) {
								float distanceMove = distance / deformSize;			
								float amntToMove = impact - (impact * distanceMove);
								hoodVerts [ii] = new Vector3 (hoodVerts [ii].x - (transformedVelocity.x * amntToMove), hoodVerts [ii].y - (transformedVelocity.y * amntToMove), hoodVerts [ii].z - (transformedVelocity.z * amntToMove));								
								if (useVertexShader == true) {
									hoodColorsArray [ii] = new Color (hoodColorsArray [ii].r - damagePower / 45, 0, 0, 0);
								}
							}
							// Lift adds |hoodMoveUpAmount × velocity y × m| to z for vertices
							// whose y gap lies between minDistanceForUpMove and
							// hoodUpMoveDeformSize and whose z is below hoodUpMax. It stacks on
							// any dent.
							if (yDist <= hoodUpMoveDeformSize && yDist >= minDistanceForUpMove && hoodVerts [ii].z < hoodUpMax) {
								float distanceMove1 = distance / deformSize;
								hoodVerts [ii] = new Vector3 (hoodVerts [ii].x, hoodVerts [ii].y, hoodVerts [ii].z + Mathf.Abs (hoodMoveUpAmount * transformedVelocity.y * m));
							}
						}
						// The widest x spread of this hit scales m on the next one.
						farthestHoodX = farthestX;
					}
				}
				deformMesh.mesh.vertices = meshVerts;
				deformMesh.mesh.RecalculateBounds ();
			
				if (useSeperateHood == true) { 		
					hoodMesh.mesh.vertices = hoodVerts;
					hoodMesh.mesh.RecalculateBounds ();
					if (useVertexShader == true) {
						hoodMesh.mesh.colors = hoodColorsArray;
					}
				}

				if (useVertexShader == true) {
					deformMesh.mesh.colors = colorsArray;
				}
			}
		}
	}
	void returnHood () {
		iTween.RotateTo (hoodMesh.gameObject, iTween.Hash ("x", 0, "isLocal", true, "easeType", "easeOutBounce", "time", .8f));
	}
}
