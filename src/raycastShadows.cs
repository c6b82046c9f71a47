using UnityEngine;

//A grid of raycasts are drawn from the light source, then shadow chunks are placed where the bounced rays hit the level
//is only fancy visual stuff
public class raycastShadows : MonoBehaviour
{
    public Transform lightSource;

    public int gridX;
    public int gridZ;
    public float gridSpacing;
    public GameObject shadowChunk;

    Vector2 startOffset;
    public LayerMask mask1;
    public LayerMask mask2;

    void Start()
    {
        // Integer division happens first, so a gridX of 5 gives -2 times gridSpacing.
        startOffset=new Vector2(-gridX/2*gridSpacing,-gridZ/2*gridSpacing);
    }

    void FixedUpdate()
    {
        // All chunks are destroyed and rebuilt every physics step, which scales with gridX times
        // gridZ.
        GameObject[] shadows = GameObject.FindGameObjectsWithTag("ShadowChunk");
        foreach (GameObject shadow in shadows)
        {
            Destroy(shadow);
        }

        //raycast on a grid distance around the light position
        for (int z = 0; z < gridZ; z++)
        {
            for (int x = 0; x < gridX; x++)
            {
              Vector3 launchDirection = lightSource.TransformDirection(Vector3.forward);
              // Each ray direction is the light's forward vector offset by a grid cell, so rays
              // fan out around it rather than travelling in parallel.
              launchDirection = new Vector3(startOffset.x+launchDirection.x+gridSpacing*x, launchDirection.y, startOffset.y+launchDirection.z+gridSpacing*z);
              //first raycast finds an object from the light source
              RaycastHit hit;
              if (Physics.Raycast(lightSource.position, launchDirection, out hit, 200, mask1))
              {
                //second raycast continues from the first raycast's hit point in the same direction until it hits the level below
                RaycastHit hit2;
                if (Physics.Raycast(hit.point, launchDirection, out hit2, 200, mask2))
                {
                    //draw the debug line
                    Debug.DrawLine(hit.point, hit2.point);
                    //place the shadow chunk
                    GameObject newChunk = Instantiate(shadowChunk, new Vector3(hit2.point.x, hit2.point.y+0.01f, hit2.point.z), Quaternion.Euler(90,0,0));
                }
              }
            }
        }

    }
}
