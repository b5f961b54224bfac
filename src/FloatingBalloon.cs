/*
 * Moves the object upward each frame at a steady rate plus a sine-driven bob.
 */
using UnityEngine;

public class FloatingBalloon : MonoBehaviour
{
    public float speed = 5f;
    public float floatAmp = 3f;

    void Start()
    {

    }


    void Update()
    {
        Vector3 posSum = transform.position;
        float bobSpeed = Mathf.Sin(Time.time) * floatAmp;
        // Vertical speed is 0.1*speed + sin(time)*floatAmp; with the defaults that is 0.5 plus up
        // to ±3 units per second, so the object swings between sinking and rising while drifting
        // up on average.
        posSum.y = posSum.y + Time.deltaTime * ((0.1f * speed) + bobSpeed);
        transform.position = posSum;
    }
}
