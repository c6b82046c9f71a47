/*
 * Builds an endless track out of two meshes that leapfrog each other. Each mesh is made by
 * extruding baseMesh through a chain of rings that walk forward in a direction re-randomized every
 * section, while obstacles, scenery and plants are spawned into a per-mesh container. When the
 * truck gets within regenDistance of the end of the newest mesh, the other mesh and a fresh
 * container are moved to that end and rebuilt. currentPos holds the newest mesh's end as an offset
 * from its transform, and nextMesh names the mesh to rebuild next and the container that receives
 * spawns.
 */
using UnityEngine;

public class EndlessMesh : MonoBehaviour
{
    public Mesh baseMesh;
    public MeshFilter extrudedMesh1, extrudedMesh2;
    public MeshCollider mCollider1, mCollider2;
    /// <summary>
    /// Parents for objects spawned along mesh 1 and mesh 2; destroying one removes everything
    /// spawned with that mesh.
    /// </summary>
    GameObject objectContainer1, objectContainer2;
    public int extrusions, extrusionsPerSection;
    public float extrusionLength;
    public float bumpiness, hillSteepness, scalyness,
        hillGain, bumpGain;

    public Vector3 minDirection, maxDirection;
    /// <summary>
    /// Running offset of the next ring from the mesh's transform; after GenerateMesh returns it
    /// marks that mesh's far end.
    /// </summary>
    Vector3 currentPos;

    Vector3 direction, oldDirection;

    public float regenDistance;
    public Transform truck;

    int nextMesh;

    /// <summary>
    /// Ring counter shared across all builds, so obstacle and scenery spacing carries on from one
    /// mesh into the next.
    /// </summary>
    int totalSections;
    public int sceneryFrequency;
    public GameObject[] obstacles;
    public GameObject[] scenery;
    public GameObject[] plants;
    public float obstacleFrequency;
    public float obstacleGain;
    public int plantChance;

    /// <summary>
    /// Scale of the latest ring; it persists between builds, so the first ring of a new mesh
    /// matches the last ring of the previous one.
    /// </summary>
    float scale = 1f;
    public Transform reflectionProbe, clouds,
        startArea;
    float oldScale1, oldScale2;

    void Start()
    {
        direction = Vector3.forward + Vector3.up *
            Random.Range(-hillSteepness, hillSteepness);
        oldDirection = direction;

        objectContainer1 = new GameObject("Container1");
        objectContainer2 = new GameObject("Container2");

        // nextMesh is set before each build because the spawn methods read it to pick the
        // container.
        nextMesh = 1;


        currentPos = Vector3.zero;
        GenerateMesh(extrudedMesh1, mCollider1);

        nextMesh = 2;
        // currentPos is an offset from extrudedMesh1's transform, so placing mesh 2 at it lines up
        // with mesh 1's end when mesh 1 sits at the origin.
        extrudedMesh2.transform.position = currentPos;

        // Reset because GenerateMesh adds each step onto currentPos.
        currentPos = Vector3.zero;
        GenerateMesh(extrudedMesh2, mCollider2);

        // Mesh 1 is now the one behind, so it is rebuilt first.
        nextMesh = 1;
    }
    void Update()
    {
        if (nextMesh == 1)
        {
            // Mesh 2 was built last, so its position plus currentPos is the current end of the
            // track.
            if(Vector3.Distance(extrudedMesh2.transform.position + currentPos, truck.position) < regenDistance)
            {
                // scale still holds mesh 2's last ring, which also becomes the first ring of the
                // rebuilt mesh 1.
                oldScale1 = scale;
                if(objectContainer1 != null)
                Destroy(objectContainer1);

                objectContainer1 = new GameObject("Container1");

                objectContainer1.transform.position = extrudedMesh2.transform.position + currentPos;
                extrudedMesh1.transform.position = extrudedMesh2.transform.position + currentPos;
                currentPos = Vector3.zero;
                GenerateMesh(extrudedMesh1, mCollider1);
                nextMesh = 2;

                // currentPos now holds mesh 1's end offset, so the probe and clouds move to the
                // new far end.
                reflectionProbe.position = extrudedMesh1.transform.position + currentPos;
                clouds.position = extrudedMesh1.transform.position + currentPos;

                // startArea moves to the start of the mesh the truck is on, sized by the scale
                // that was carried into that mesh's first ring.
                startArea.position = extrudedMesh2.transform.position;
                startArea.localScale = Vector3.one * oldScale2;
            }
        }
        else if (nextMesh == 2)
        {
            // Same steps as the branch above with the two meshes' roles swapped.
            if (Vector3.Distance(extrudedMesh1.transform.position + currentPos, truck.position) < regenDistance)
            {
                oldScale2 = scale;
                if (objectContainer2 != null)
                    Destroy(objectContainer2);

                objectContainer2 = new GameObject("Container2");

                objectContainer2.transform.position = extrudedMesh1.transform.position + currentPos;

                extrudedMesh2.transform.position = extrudedMesh1.transform.position + currentPos;
                currentPos = Vector3.zero;
                GenerateMesh(extrudedMesh2, mCollider2);
                nextMesh = 1;

                reflectionProbe.position = extrudedMesh2.transform.position + currentPos;
                clouds.position = extrudedMesh2.transform.position + currentPos;

                startArea.position = extrudedMesh1.transform.position;
                startArea.localScale = Vector3.one * oldScale1;
            }
        }
    }

    void GenerateMesh(MeshFilter filter, MeshCollider col)
    {
        // One transform per ring, handed to MeshExtrusion after the loop.
        Matrix4x4[] matrix = new Matrix4x4[extrusions];

        int sectionStep = 0;

        bool canSpawnObstacle = true;

        for (int index = 0; index < extrusions; index++)
        {
            Vector3 forwardPosition = Vector3.zero;
            sectionStep++;

            // A section ends every extrusionsPerSection rings, and a break is also forced on the
            // second-to-last ring so each mesh ends heading in a freshly chosen direction, which
            // the next build continues from.
            if(sectionStep == extrusionsPerSection || index == extrusions-2)
            {
                oldDirection = direction;
                sectionStep = 0;

                // Difficulty grows once per section and carries into later builds;
                // obstacleFrequency is clamped to at least 1 because it is used as a divisor
                // below.
                hillSteepness += hillGain;
                bumpiness += bumpGain;

                obstacleFrequency -= obstacleGain;

                obstacleFrequency = Mathf.Clamp(obstacleFrequency, 1, 1000);


                Vector3 overallDir = new Vector3(Random.Range(minDirection.x, maxDirection.x), Random.Range(minDirection.y, maxDirection.y), Random.Range(minDirection.z, maxDirection.z));

                direction = overallDir + Vector3.up*Random.Range(-hillSteepness, hillSteepness);
                // The bend ring steps along the midpoint of the old and new directions to soften
                // the turn, e.g. old (0,0,1) and new (0.2,0.4,1) give (0.1,0.2,1).
                forwardPosition = oldDirection + (direction - oldDirection) / 2f;
            }
            else
            {
                forwardPosition = direction;
            }

            // The first ring keeps the scale carried over from the previous build, and the last
            // ring repeats the one before it.
            if(index != extrusions - 1 && index != 0)
            {
                scale = Random.Range(1f, scalyness);
            }


            // Spawning is blocked on rings near a section break; with extrusionsPerSection 10,
            // only steps 2 to 8 allow it.
            if(sectionStep > extrusionsPerSection-2 || sectionStep < 2)
            {
                canSpawnObstacle = false;
            }
            else
            {
                canSpawnObstacle = true;
            }

            // The ring is placed at currentPos with this object's rotation and the ring's scale,
            // then converted into this object's local space for the extrusion.
            matrix[index] = transform.worldToLocalMatrix * Matrix4x4.TRS(currentPos, transform.rotation, Vector3.one*scale);

            float bumpy = Random.Range(-bumpiness, bumpiness);

            // The last ring does not advance, so currentPos ends on the last ring, the point
            // Update measures the truck's distance to.
            if (index != extrusions - 1)
            {
                currentPos = currentPos + extrusionLength * forwardPosition + Vector3.one * bumpy;
            }

            // Spawns land at the next ring's position; with obstacleFrequency 5, every fifth ring
            // counted across all builds qualifies. sceneryFrequency below has no clamp and must be
            // positive.
            if(totalSections % Mathf.RoundToInt(obstacleFrequency) == 0 && canSpawnObstacle == true)
            {
                SpawnObstacle(filter.transform.position + currentPos);
            }

            if(totalSections % sceneryFrequency == 0 && canSpawnObstacle == true)
            {
                SpawnScenery(filter.transform.position + currentPos);
            }

            // The integer Random.Range excludes its upper bound, so plantChance 10 gives a plant
            // on about one ring in ten, and a plantChance of 1 or less never spawns one.
            int plantRandom = Random.Range(0, plantChance);

            if(plantRandom == 1)
            {
                SpawnPlant(filter.transform.position + currentPos);
            }

            totalSections++;
        }

        for (int index = 0; index < extrusions; index++)
        {
            MeshExtrusion.ExtrudeMesh(baseMesh, filter.mesh, matrix, false);
        }

        // The collider takes the finished mesh so physics matches what is drawn.
        col.sharedMesh = filter.mesh;
    }

    void SpawnObstacle(Vector3 pos)
    {
        // Objects tilt with the current direction: a base pitch of -90 degrees plus 45 degrees per
        // unit of upward slope, and 45 degrees of yaw per unit of sideways drift.
        Vector3 rot = new Vector3(-90 - direction.y * 45f, direction.x * 45f, 0);

        
        int index = Random.Range(0, obstacles.Length);


        GameObject thisObstacle = Instantiate(obstacles[index], pos, Quaternion.Euler(rot));

        // GenerateMesh switches nextMesh only after it returns, so here it still names the mesh
        // being built and its container.
        if(nextMesh == 1)
        {
            thisObstacle.transform.parent = objectContainer1.transform;
        }
        else
        {
            thisObstacle.transform.parent = objectContainer2.transform;
        }
    }

    void SpawnPlant(Vector3 pos)
    {
        Vector3 rot = new Vector3(-90 - direction.y * 45f, direction.x * 45f, 0);


        int index = Random.Range(0, plants.Length);


        GameObject thisPlant = Instantiate(plants[index], pos, Quaternion.Euler(rot));

        if (nextMesh == 1)
        {
            thisPlant.transform.parent = objectContainer1.transform;
        }
        else
        {
            thisPlant.transform.parent = objectContainer2.transform;
        }
    }
        
    void SpawnScenery(Vector3 pos)
    {
        Vector3 rot = new Vector3(-90 - direction.y * 45f, direction.x * 45f, 0);


        int index = Random.Range(0, scenery.Length);


        GameObject thisScenery = Instantiate(scenery[index], pos, Quaternion.Euler(rot));

        if (nextMesh == 1)
        {
            thisScenery.transform.parent = objectContainer1.transform;
        }
        else
        {
            thisScenery.transform.parent = objectContainer2.transform;
        }
    }
}
