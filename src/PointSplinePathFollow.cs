using UnityEngine;

//used for a waypoint system that the gameobject this is attached to must follow, moved by dragging the mouse
public class PointSplinePathFollow : MonoBehaviour
{
    public Transform[] points;
    public float mouseSensitivity;
    public float moveLerpSpeed;
    public Vector2 mouseMovement;

    Vector3 targetPosition;
    [HideInInspector]
    public int currentSet;
    [HideInInspector]
    public float moveAmount;
    Vector2 mouseLast;    
    [HideInInspector]
    public bool moving;
    [HideInInspector]
    public bool canMove;

    void Start()
    {
        transform.position = points[0].position;
        targetPosition = transform.position;
    }
    void Update()
    {
        // On the last segment wrapOffset is the segment's index plus one, so 1+currentSet-wrapOffset becomes 0
        // and the path loops back to the first point.
        int wrapOffset = 0;
        if (currentSet == points.Length - 1)
        {
            wrapOffset = currentSet + 1;
        }

        //when the user clicks in the mouse on the target
        if (Input.GetMouseButtonDown(0))
        {
            // The mouse position is sampled when pressed, so the first drag frame has no jump.
            mouseLast = Input.mousePosition;
        }
        moving = false;
        //while holding the mouse
        if (Input.GetMouseButton(0) && canMove == true)
        {
            moving = true;
            Vector2 mouseCurrent = Input.mousePosition;
            Vector2 diff = (mouseCurrent - mouseLast);

            float xDif = diff.x * mouseMovement.x;
            float yDif = diff.y * mouseMovement.y;


            // mouseMovement weights each axis, so for example (1,0) responds only to horizontal
            // drags.
            moveAmount = (xDif + yDif) * mouseSensitivity;
            //if the mouse is moving up and right, move towards the next point
            if(moveAmount > 0)
            {
                targetPosition = Vector3.MoveTowards(targetPosition, points[1+currentSet-wrapOffset].position, moveAmount);
            } else
            //if the mouse is moving down and left, move towards the current point
            {
                // Negative amounts move back toward the segment's start point at the same
                // distance.
                targetPosition = Vector3.MoveTowards(targetPosition, points[currentSet].position, - moveAmount);
            }
            //update the current set if the position point was reached
            if (targetPosition == points[1+ currentSet - wrapOffset].position)
            {                
                currentSet++;
            }
            else if (targetPosition == points[currentSet].position)
            {                
                currentSet--;
            }

            mouseLast = Input.mousePosition;
        }

        //if the current set was pushed outside of the points indexes, set it back
        if (currentSet > points.Length - 1)
        {
            currentSet = 0;
        }
        else if (currentSet < 0)
        {
            currentSet = points.Length - 1;
        }

        // The visible object eases toward the target, which moves immediately.
        transform.position = Vector3.Lerp(transform.position, targetPosition, Time.deltaTime * moveLerpSpeed);        
    }

    public void CanMove(bool setMove)
    {
        canMove = setMove;
    }
}
