/*
 * The same drift-then-fly projectile as RockProjectileAO, except that it first places itself next
 * to the owner. It appears randomAppearDistance from the owner toward the closest enemy, grows
 * from zero scale over backTime while drifting away from the enemy, then flies toward the enemy's
 * spot with its trail on, passing trigger contacts to the ability's hit callback, and is destroyed
 * after 3 seconds.
 */
using UnityEngine;
using UnityEngine.Assertions;
public class ZhongliShengyiwuAO : AbilityObject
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
        // Aim is taken from one unit above the owner, but the offset below starts at the owner's
        // own position. Example: owner at (0,0), enemy at (4,1) gives direction (1,0) and, with
        // the default distance 2, a spawn at (2,0).
        direction = ((Vector2)target.transform.position - ((Vector2)ability.Owner.transform.position + new Vector2(0, 1))).normalized;
        transform.position = (Vector2)ability.Owner.transform.position + direction * randomAppearDistance;
      
        // Recomputed from the new spot: in the example, (2,1) normalised, about (0.89, 0.45).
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
