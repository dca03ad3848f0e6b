using UnityEngine;

/// <summary>
/// Moves the Rigidbody2D toward a destination. With force, moveSpeed is the pushing force, so the
/// body's drag sets the top speed; without force it is the speed in units per second.
/// </summary>
public class MovementAgent : MonoBehaviour
{
    public float moveSpeed = 30f;
    public bool UsingForce = true;

    private float stopDistance = 0.1f;
    private Rigidbody2D rb;
    private Vector2 destination;
    private Vector2 heading;
    private bool moving = false;

    void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
    }

    public void SetDestination(Vector3 position)
    {
        destination = position;
        heading = destination - (Vector2)transform.position;
        moving = true;
        if (heading.magnitude <= stopDistance)
        {
            Stop();
        }
    }

    private void Stop()
    {
        moving = false;
        rb.velocity = new Vector2(0, 0);
    }

    void FixedUpdate()
    {
        if (!moving)
        {
            return;
        }
        Vector2 offset = destination - rb.position;
        // Passing the destination also counts as arriving.
        if (offset.magnitude <= stopDistance || offset.x * heading.x + offset.y * heading.y <= 0)
        {
            Stop();
            return;
        }
        if (UsingForce)
        {
            rb.AddForce(offset.normalized * moveSpeed, ForceMode2D.Force);
        }
        else
        {
            rb.MovePosition(Vector3.MoveTowards(rb.position, destination, moveSpeed * Time.fixedDeltaTime));
        }
    }
}
