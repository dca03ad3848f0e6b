/*
 * Pooled 2D projectile: each physics step moves it along Direction at a fixed speed, trigger
 * contacts go to its ability's hit callback, and a timer started on every enable returns it to the
 * pool.
 */
using UnityEngine;

public class PoolProjectile : AbilityObject
{
    private Rigidbody2D rb;
    private float speed = 13;
    private float liveTime = 1.6f;
    protected Vector2 direction;
    public Vector2 Direction
    {
        get { return direction; }
        set
        {
            // Turns about the z axis to face the travel direction; (0,1) gives 90 degrees.
            Quaternion q = Quaternion.AngleAxis(Mathf.Atan2(value.y, value.x) * Mathf.Rad2Deg, Vector3.forward);
            this.transform.rotation = q;
            direction = value;
        }
    }

    /* MonoBehaviour callback methods */
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
    }

    private Timer timer;
    void OnEnable()
    {
        timer = Timer.Register(liveTime, Finish, null, false, false, this);
    }

    public void Finish()
    {
        timer.Cancel();
        PoolManager.ReleaseObject(this.gameObject);
    }

    void FixedUpdate()
    {
        // Direction's length scales the step, as it is not normalized here.
        rb.MovePosition(rb.position + this.direction * speed * Time.fixedDeltaTime);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        this.ability.defaultOnHitTargetCallback(other, this.gameObject);
    }
}
