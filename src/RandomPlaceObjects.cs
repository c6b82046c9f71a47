using UnityEngine;
using System.Linq;

//used to scatter objects in a certain range
[ExecuteInEditMode]
public class RandomPlaceObjects : MonoBehaviour
{
    //range in terms of objects that are going to be placed
    public Vector2 minPos;
    public Vector2 maxPos;
    //scale between which they are going to be scaled
    public float minScale;
    public float maxScale;
    //height in which the objects are going to be raycasted from
    public float rayHeight;
    //amount of objects to place in the world
    public float amount;
    //layers the raycast can hit
    public LayerMask layerMask;
    //objects to instantiate
    public GameObject[] objectsToPlace;
    //bool that is activated through editor script
    public bool place;
    private void Update()
    {
        if(place)
        {
            PlaceObjects();
        }
    }
    //place the objects overriding any ones that were saved to the scene.
    void PlaceObjects()
    {
        //checks the entire gameobject to avoid the terrain
        //destroy immediate so the entire scene isn't built up and then deleted; over a copy of the children, which destroying shifts
        foreach (Transform child in gameObject.GetComponentInChildren<Transform>().Cast<Transform>().ToArray())
        {
            if (!child.name.Contains("Terrain"))
            {
                GameObject.DestroyImmediate(child.gameObject);
            }
        }
        foreach (Transform child in gameObject.GetComponentInChildren<Transform>())
        {
            if (!child.name.Contains("Terrain"))
            {
                GameObject.DestroyImmediate(child.gameObject);
            }
        }
        // amount is a float, so 2.5 places three attempts; misses from the raycast place nothing.
        for (int placed = 0; placed < amount; placed++)
        {
            //random range x and z
            float randX = Random.Range(minPos.x, maxPos.x);
            float randZ = Random.Range(minPos.y, maxPos.y);
            //ray origin high in the air
            Vector3 placePos = new Vector3(randX, rayHeight, randZ);
            RaycastHit hit;
            if (Physics.Raycast(placePos, Vector3.down, out hit, Mathf.Infinity, layerMask))
            {
                //select a random object from the array
                int objChoice = Random.Range(0, objectsToPlace.Length);

                //do a random rotation from degrees and scales to be the minimum and maximum scales
                Vector3 rot = new Vector3(Random.Range(0, 360), Random.Range(0, 360), Random.Range(0, 360));
                Vector3 scl = Vector3.one * Random.Range(minScale, maxScale);

                //parent the object to this object and set their transformations
                GameObject newObj = GameObject.Instantiate(objectsToPlace[objChoice], hit.point, Quaternion.Euler(rot), transform);
                newObj.transform.localScale = scl;
            }
        }
        // Resetting the flag makes placement a one-shot trigger.
        place = false;
    }
}
