/*
 * Raises a pillar at a random point within 3 units of the owner's closest enemy, clamped to x
 * -16..16 and y -8..8. It then runs a timed cycle: the appear animation, seven pulses that each
 * play a sound and 0.7 seconds later pass every collider in a horizontal capsule to the ability's
 * hit callback, then the disappear animation and self-destruction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
public class ZhongliYanjiAO : AbilityObject
{
    public Animator animator;

    public AudioSource audioSource;
    void Start()
    {
        Character target = CommonTool.FindCloestEnemy(ability.Owner);
        if (target == null)
        {
            Destroy(gameObject);
            return;
        }
        Vector2 insideRandomCircle = Random.insideUnitCircle * 3 + (Vector2)target.transform.position;
        insideRandomCircle.x = Mathf.Clamp(insideRandomCircle.x, -16, 16);
        insideRandomCircle.y = Mathf.Clamp(insideRandomCircle.y, -8, 8);
        transform.position = new Vector3(insideRandomCircle.x, insideRandomCircle.y, 0);
        // Detaching keeps the pillar in place when the owner moves.
        transform.parent = null;
        StartCoroutine(Execute());
    }

    void DealDamage()
    {
        Collider2D[] colliders = Physics2D.OverlapCapsuleAll(transform.position + new Vector3(0.05275858f, 0.3069617f), new Vector2(12.8323f, 8.801762f), CapsuleDirection2D.Horizontal, 0);
        foreach (var collider in colliders)
        {
            ability.defaultOnHitTargetCallback(collider, null);
        }
    }

    IEnumerator Execute()
    {
        animator.Play("Zhuzi_Appear", -1, 0);
        yield return new WaitForSeconds(0.5f);
        // Each pulse takes 2.2 seconds, so with 0.5 seconds for the appear animation and 0.7
        // seconds for the disappear animation the pillar lasts 16.6 seconds.
        for (int i = 0; i < 7; i++)
        {
            animator.Play("Zhuzi_Idle", -1, 0);
            audioSource.Play();
            yield return new WaitForSeconds(0.7f);
            DealDamage();
            yield return new WaitForSeconds(1.5f);
        }
        animator.Play("Zhuzi_DisAppear");
        yield return new WaitForSeconds(0.7f);
        Destroy(gameObject);
    }
}
