/*
 * Moves a 2D rigidbody in a straight or homing line, turned to face its direction of travel, and
 * passes trigger hits to its Ability; it destroys itself after two seconds.
 */
using UnityEngine;


public class Projectile : MonoBehaviour
{
    public float speed = 20f;
    private Rigidbody2D rb;
    private Vector2 direction;
    private float liveTime = 2f;
    private Character shooter;
    private Character target;
    private bool isFollow;
    private Ability ability;

    public Character Target { get => target; set => target = value; }
    public Character Shooter { get => shooter; set => shooter = value; }
    public Ability Ability { get => ability; set => ability = value; }
    public Vector2 Direction { get => direction; set => direction = value; }

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        // Direction must be set before Start, because its angle sets the rotation about z; for
        // example, (0,1) gives 90 degrees.
        float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
        Destroy(gameObject, liveTime);

        if(ability != null){
            // The homing flag is read only once here, so a later change to the ability's flag does
            // not affect this projectile.
            isFollow = ability.AbilityInfo.isFollow;
        }
    }

    void Update()
    {
        if(isFollow && target != null){
            direction = (target.transform.position - transform.position).normalized;
            float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
            transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
        }
    }

    void FixedUpdate()
    {
        // Each step covers speed times fixedDeltaTime times the direction's length. A unit
        // direction with speed 20 and a 0.02 step moves 0.4 units per step.
        rb.MovePosition(rb.position + direction * speed * Time.fixedDeltaTime);
    }

    private void OnTriggerEnter2D(Collider2D other) {
        ability?.defaultOnHitTargetCallback(other, gameObject);
    }
}
