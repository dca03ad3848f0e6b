/*
 * Marks the enemy nearest the ability's owner with a warning zone, then after 0.6 seconds spawns a
 * random claw image there, plays the attack sound and hits every 2D collider in a box around that
 * spot. The spot is captured once in Start, so later target movement doesn't shift the strike.
 * Warning and claw are children, so they vanish when the object destroys itself at 1.2 seconds.
 */
using UnityEngine;

public class ZhongliClawAttAO : AbilityObject
{
    public GameObject[] clawImages;
    public GameObject warningZone;
    public AudioClip acWarning;
    public AudioClip acAttack;

    private Character target;
    private float warningPosX;
    private float warningPosY;
    private AudioSource audioSource;

    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }

    void Start()
    {
        target = CommonTool.FindCloestEnemy(ability.Owner, 100);
        // With no enemy found, the object removes itself before any sound or warning appears.
        if (target == null)
        {
            Destroy(gameObject);
            return;
        }
        if (acWarning) audioSource.PlayOneShot(acWarning);
        warningPosX = target.transform.position.x;
        warningPosY = target.transform.position.y;
        GameObject go = Instantiate(warningZone, new Vector3(warningPosX, warningPosY, 0), Quaternion.identity);
        go.transform.SetParent(transform);
        // The 0.6 s strike falls inside the 1.2 s lifetime, so it runs before destruction.
        this.AttachTimer(0.6f, ClawAttack);
        Destroy(gameObject, 1.2f);
    }

    private void ClawAttack()
    {
        if (clawImages.Length >= 1)
        {
            // The integer Range excludes its maximum, giving an index from 0 to Length-1.
            int clawIdx = UnityEngine.Random.Range(0, clawImages.Length);
            GameObject claw = Instantiate(clawImages[clawIdx], new Vector3(warningPosX, warningPosY, 0), Quaternion.identity);
            claw.transform.SetParent(transform);
        }
        if (acAttack) audioSource.PlayOneShot(acAttack);
        DealDamage();
    }

    private void DealDamage()
    {
        // The area is 5 units wide and 8 tall, centred on the warning.
        Collider2D[] cols = Physics2D.OverlapAreaAll(new Vector2(warningPosX - 2.5f, warningPosY - 4.0f), new Vector2(warningPosX + 2.5f, warningPosY + 4.0f));
        // Each overlapping collider is handed on with no filtering here.
        foreach (Collider2D c in cols)
        {
            ability.defaultOnHitTargetCallback(c, null);
        }
    }
}
