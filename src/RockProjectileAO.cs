/*
 * A projectile that first drifts away from the owner's closest enemy while growing from zero
 * scale, then flies straight toward the spot where that enemy stood, passing each trigger contact
 * to the ability's hit callback. The drift lasts backTime; at its end state becomes 1 and the
 * trail turns on. It destroys itself after 3 seconds, or at once if there is no enemy.
 */
using UnityEngine;
using UnityEngine.Assertions;
public class RockProjectileAO : AbilityObject
{
    Rigidbody2D rb;
    TrailRenderer trailRenderer;
    SpriteRenderer spriteRenderer;
    public Sprite[] Sprites;
    public float backTime = 0.5f;
    public float backSpeed = 0.5f;
    public float backSpeedDecay = 2;
    public float fowardSpeed = 2.5f;
    public float randomAppearDistance = 2;
    int state = 0; // 0: back, 1 foward
    Vector2 direction;
    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        trailRenderer = GetComponent<TrailRenderer>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        if (Sprites.Length >= 1)
        {
            int index = Random.Range(0, Sprites.Length);
            spriteRenderer.sprite = Sprites[index];
        }
    }

    private void Start()
    {
        Character target = CommonTool.FindCloestEnemy(ability.Owner);
        if (target == null)
        {
            Destroy(gameObject);
            return;
        }

        // The direction is fixed once here, so the projectile does not follow the target
        // afterwards.
        direction = (target.transform.position - transform.position).normalized;

        transform.localScale = Vector3.zero;
        trailRenderer.enabled = false;
        //被弹出去
        this.AttachTimer(backTime, () =>
        {
            state = 1;
            trailRenderer.enabled = true;
        }, (nowTime) =>
        {
            transform.localScale = new Vector3(nowTime / backTime, nowTime / backTime, 1);
        });
        Destroy(gameObject, 3);
    }

    void FixedUpdate()
    {
        float deltaTime = Time.fixedDeltaTime;
        if (state == 0)
        {
            rb.MovePosition(rb.position + (-direction) * backSpeed * deltaTime);
            // The backward speed decays toward 0: with the defaults, 0.5 minus 2 per second, it
            // stops after 0.25 s, halfway through the 0.5 s back phase.
            backSpeed = Mathf.MoveTowards(backSpeed, 0, backSpeedDecay * deltaTime);
        }
        else
        {
            rb.MovePosition(rb.position + direction * fowardSpeed * deltaTime);
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        ability.defaultOnHitTargetCallback(other, null);
    }
}
