/*
 * Places the spear two units from the owner, scaled by the animator's horizontal and vertical
 * values, passes trigger contacts to the ability's hit callback, and destroys itself after 0.8
 * seconds.
 */
using UnityEngine;
using UnityEngine.Assertions;
public class ZhongliSpearAO : AbilityObject
{
    // Start is called before the first frame update
    void Start()
    {
        float x = ability.Owner.Animator.GetFloat("horizontal");
        float y = ability.Owner.Animator.GetFloat("vertical");
        transform.position = ability.Owner.transform.position + new Vector3(x * 2, y * 2, 0);
        Destroy(gameObject, 0.8f);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        ability.defaultOnHitTargetCallback(other, null);
    }
}
