/*
 * Drops rockNum RockFall objects around the owner's closest enemy: the first exactly on the enemy,
 * the rest at random points within distance of it. A warning sound plays at once and one random
 * hit sound after 0.6 seconds, matching RockFall's default warningTime. With no enemy it destroys
 * itself immediately, otherwise after 1.7 seconds.
 */
using UnityEngine;
using UnityEngine.Assertions;
public class RockFallGeneratorAO : AbilityObject
{
    public AudioClip acWarn;
    public AudioClip[] acRockHit;
    public GameObject rockFall;
    public int rockNum = 3;
    public float distance = 8;
    private void Start()
    {
        Character target = CommonTool.FindCloestEnemy(ability.Owner);
        if (target == null)
        {
            Destroy(gameObject);
            return;
        }
        if (acWarn)
        {
            AudioManager.Instance.PlaySound(acWarn, 0.8f);
        }
        
        this.AttachTimer(0.6f, () =>
        {
            if (acRockHit.Length >= 1)
            {
                int index = Random.Range(0, acRockHit.Length);
                AudioManager.Instance.PlaySound(acRockHit[index], 0.95f);
            }
        });

        if (rockNum >= 1)
        {
            var obj = PoolManager.SpawnObject(rockFall, target.transform.position, Quaternion.identity);
            var cb = obj.GetComponent<AbilityObject>();
            cb.Setup(ability);
            // rockNum serves as the countdown, so it is 0 once Start finishes.
            rockNum--;
        }
        while (rockNum > 0)
        {
            Vector2 insideRandomCircle = Random.insideUnitCircle * distance + (Vector2)target.transform.position;
            var obj = PoolManager.SpawnObject(rockFall, insideRandomCircle, Quaternion.identity);
            var cb = obj.GetComponent<AbilityObject>();
            cb.Setup(ability);
            rockNum--;
        }
        Destroy(gameObject, 1.7f);
    }
}
