/*
 * Animates a water material. Its texture offset drifts by a velocity that eases toward a random
 * target, re-picked after a random interval, while _Parallax ping-pongs between 0 and 0.08. With
 * useScale, the texture scale also eases toward random targets within warpAmount of the starting
 * scale.
 */
using UnityEngine;

public class WaterMaterial : MonoBehaviour
{

    public Material waterMat;

    public Vector2 moveSpeed;

    public float changeDirTimeMin;

    public float changeDirTimeMax;

    public float changeDirSpeed;

    public float warpAmount;

    public float heightScalespeed;

    private Vector2 startScale;

    private Vector2 currentScale;

    private Vector2 wantedScale;

    private Vector2 currentMove;

    private Vector2 wantedMove;

    public bool useScale;

    void Start()
    {
        startScale = waterMat.mainTextureScale;
        currentScale = startScale;
        ChangeDirection();
        if (useScale)
        {
            ChangeScale();
        }
    }

    void Update()
    {
        // One changeDirSpeed rate smooths both drift and scale.
        currentMove = Vector2.Lerp(currentMove, wantedMove, Time.deltaTime * changeDirSpeed);
        // The offset accumulates, so the texture keeps sliding rather than returning.
        waterMat.mainTextureOffset = waterMat.mainTextureOffset + currentMove * Time.deltaTime;
        waterMat.SetFloat("_Parallax", Mathf.PingPong(Time.time * heightScalespeed, 0.08f));
        if (useScale)
        {
            currentScale = Vector2.Lerp(currentScale, wantedScale, Time.deltaTime * changeDirSpeed);
            waterMat.mainTextureScale = currentScale;
        }
    }

    void ChangeDirection()
    {
        wantedMove = new Vector2(Random.Range(-moveSpeed.x, moveSpeed.x), Random.Range(-moveSpeed.y, moveSpeed.y));
        // Invoke reschedules this method, picking a new target every changeDirTimeMin to
        // changeDirTimeMax seconds.
        Invoke("ChangeDirection", Random.Range(changeDirTimeMin, changeDirTimeMax));
    }

    void ChangeScale()
    {
        // Start scale (2, 2) and warpAmount 0.5 give targets between 1.5 and 2.5 on each axis.
        wantedScale = new Vector2(Random.Range(startScale.x - warpAmount, startScale.x + warpAmount), Random.Range(startScale.y - warpAmount, startScale.y + warpAmount));
        Invoke("ChangeScale", Random.Range(changeDirTimeMin, changeDirTimeMax));
    }
}
