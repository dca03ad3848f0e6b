/*
 * A healing slime, detached from its parent and placed ahead of its owner. It heals nearby players
 * on a repeating timer until liveTime ends, then plays a death animation. Explode, when called
 * from outside, instead hits everything in the same capsule.
 */
using UnityEngine;

public class DendroSlimeEAO : AbilityObject
{
    public float appearDistance = 3f;
    public float liveTime = 10f;
    public float healInterval = 1.7f;
    public GameObject healEffect;
    public Animator animator;
    public GameObject explodeEffect;
    public AudioSource audioSource;
    public AudioClip acheal;
    private void Start()
    {       
        transform.SetParent(null);
        float vertical = ability.Owner.Animator.GetFloat("vertical");
        float horizontal = ability.Owner.Animator.GetFloat("horizontal");
        // The owner's animator facing values set the direction. For example, horizontal 1 and
        // vertical 0 put it 3 units to the right at the default appearDistance.
        transform.position = ability.Owner.transform.position + new Vector3(horizontal,vertical,0) *appearDistance;
        this.AttachTimer(healInterval, DealHeal,loop:true);
        this.AttachTimer(liveTime, Finish);
    }

    private void DealHeal()
    { 
        foreach (Collider2D obj in Physics2D.OverlapCapsuleAll(transform.position, new Vector2(9.858444f, 6.792513f), CapsuleDirection2D.Horizontal, 0))
        {
            if (obj.gameObject.tag == "Player")
            {
                Character character = obj.GetComponent<Character>();
                // Only Player-tagged characters that are below max HP and in Normal state are
                // healed. Each gets 1176 per tick, with a sound and a 1-second effect above them.
                if (character && character.CharacterInfo.HP < character.CharacterInfo.maxHP && character.State == CharacterStatus.Normal)
                {
                    audioSource.PlayOneShot(acheal);
                    GameObject obj1 = Instantiate(healEffect, obj.transform.position + new Vector3(0, 2.5f, 0), Quaternion.identity);
                    Destroy(obj1, 1f);
                    character.CharacterInfo.TakeHeal(1176f);
                }
            }
        }
    }

    private void Finish()
    {
        animator.SetTrigger("Death");
        Destroy(gameObject, 1.2f);
    }

    public void Explode()
    {
        explodeEffect.SetActive(true);
        GetComponent<SpriteRenderer>().enabled = false;
        foreach (Collider2D obj in Physics2D.OverlapCapsuleAll(transform.position, new Vector2(9.858444f, 6.792513f), CapsuleDirection2D.Horizontal, 0))
        {
            // Unlike healing, there is no tag check here, so every collider in the capsule goes to
            // the hit callback.
            ability.defaultOnHitTargetCallback(obj,null);
        }
        Destroy(gameObject, 1.2f);
    }
}
