/*
 * Drops rockNum RockFall objects one at a time, 0.55 seconds apart, each on whichever enemy is
 * closest to the owner at that step. Each step plays the warning sound, spawns the rock, waits,
 * then plays a random hit sound; with the default 5 rocks the sequence lasts 2.75 seconds and the
 * object is destroyed 1.5 seconds after that.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
public class RockFallSequenceAO : AbilityObject
{
    public AudioClip acWarn;
    public AudioClip[] acRockHit;
    public GameObject rockFall;
    public int rockNum = 5;

    Character target;
    private void Start()
    {
        target = CommonTool.FindCloestEnemy(ability.Owner);
        if (target == null)
        {
            Destroy(gameObject);
            return;
        }
        StartCoroutine(Execute());
    }

    IEnumerator Execute()
    {
        for (int i = 0; i < rockNum; i++)
        {
            AudioManager.Instance.PlaySound(acWarn, 1.0f);
            target = CommonTool.FindCloestEnemy(ability.Owner);
            // A step with no enemy skips its rock and hit sound but keeps the same 0.55-second
            // spacing.
            if (target == null)
            {
                yield return new WaitForSeconds(0.55f);
                continue;
            }
            var obj = PoolManager.SpawnObject(rockFall, target.transform.position, Quaternion.identity);
            var cb = obj.GetComponent<AbilityObject>();
            cb.Setup(ability);
            yield return new WaitForSeconds(0.55f);
            if (acRockHit.Length >= 1)
            {
                int index = Random.Range(0, acRockHit.Length);
                AudioManager.Instance.PlaySound(acRockHit[index], 1.0f);
            }
        }
        
        Destroy(this.gameObject, 1.5f);
    }
}
