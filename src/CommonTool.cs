/*
 * Static helpers for animator triggers and for finding the nearest opposing character.
 */
using UnityEngine;

public class CommonTool
{
    /// <summary>
    /// Resets every trigger parameter first so a trigger set earlier cannot fire after this one.
    /// </summary>
    public static void SetOnlyTrigger(Animator animator, string triggerName)
    {
        foreach (var param in animator.parameters)
        {
            if (param.type == AnimatorControllerParameterType.Trigger)
            {
                animator.ResetTrigger(param.name);
            }
        }
        animator.SetTrigger(triggerName);
    }

    public static Character FindCloestEnemy(Character character, float maxDistance = 100)
    {
        // Syncs transforms so the overlap query sees positions changed this frame.
        Physics2D.SyncTransforms();
        // The Player camp looks for the "Enemy" tag and the Enemy camp for the "Player" tag. Any
        // other camp defaults to "Enemy".
        string enemyTag = "Enemy";
        if (character.CharacterInfo.camp == Character.Camp.Player)
        {
            enemyTag = "Enemy";
        }
        else if(character.CharacterInfo.camp == Character.Camp.Enemy)
        {
            enemyTag = "Player";
        }
        Collider2D[] enemies = Physics2D.OverlapCircleAll(character.transform.position, maxDistance);
        Character rst = null;
        // Starts just above maxDistance squared (10010 for 100) so any tagged collider the circle
        // finds can win. Returns null when none matches, or when the closest tagged object has no
        // Character.
        float minDistSqr = maxDistance * maxDistance + 10;
        foreach (Collider2D enemy in enemies)
        {
            if (enemy.gameObject.CompareTag(enemyTag))
            {
                float distSqr = (enemy.transform.position - character.transform.position).sqrMagnitude;
                if (distSqr < minDistSqr)
                {
                    minDistSqr = distSqr;
                    rst = enemy.GetComponent<Character>();
                }
            }
        }
        return rst;
    }
}
