/*
 * Spawns up to nine RockProjectile instances in a row above the owner's closest enemy, one every
 * 0.4 seconds with a sound each, then destroys itself 2 seconds after the loop ends. The x
 * positions are fixed from the enemy's first position, while the y is taken from the current
 * closest enemy at each spawn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
public class RockProjectileGeneratorAO : AbilityObject
{
    public AudioClip acGenerate;

    public GameObject rockProjectile;
    public float rockDistance = 5f;

    public float playerDistance = 4;

    Vector3[] generatePos;

    Character target;
    private void Start()
    {
        target = CommonTool.FindCloestEnemy(this.ability.Owner);
        if (target == null)
        {
            Destroy(gameObject);
            return;
        }
        float x = target.transform.position.x;
        float y = target.transform.position.y + playerDistance;
        generatePos = new Vector3[9];
        // With rockDistance 5 the x offsets are -15, -12.5, -10, -7.5, -5, then 5, 7.5, 10, 12.5,
        // leaving a 10-unit gap centred on the enemy.
        generatePos[0] = new Vector3(x - rockDistance * 3, y, 0);
        generatePos[1] = new Vector3(x - rockDistance * 2.5f, y, 0);
        generatePos[2] = new Vector3(x - rockDistance * 2, y, 0);
        generatePos[3] = new Vector3(x - rockDistance * 1.5f, y, 0);
        generatePos[4] = new Vector3(x - rockDistance * 1, y, 0);
        generatePos[5] = new Vector3(x + rockDistance * 1, y, 0);
        generatePos[6] = new Vector3(x + rockDistance * 1.5f, y, 0);
        generatePos[7] = new Vector3(x + rockDistance * 2, y, 0);
        generatePos[8] = new Vector3(x + rockDistance * 2.5f, y, 0);
        StartCoroutine(SpwanRock());
    }

    IEnumerator SpwanRock()
    {
        foreach (var pos in generatePos)
        {
            if (acGenerate)
                AudioManager.Instance.PlaySound(acGenerate, 1);
            // After a step that found no enemy and waited, the next pass plays its sound and then
            // ends the loop here.
            if (target == null)
                break;
            target = CommonTool.FindCloestEnemy(ability.Owner);
            if (target == null)
            {
                yield return new WaitForSeconds(0.4f);
                continue;
            }
            var obj = Instantiate(rockProjectile, new Vector3(pos.x, target.transform.position.y + playerDistance, 0), Quaternion.identity);
            var s = obj.GetComponent<AbilityObject>();
            s.Setup(ability);
            yield return new WaitForSeconds(0.4f);
        }
        Destroy(this.gameObject, 2f);
    }
}
