/*
 * Ability damage trigger: the polygon collider starts disabled and is toggled by
 * enableHitbox/disableHitbox. Each overlap goes to the ability's default hit callback unless the
 * owner is Frozen or Imprisoned. Ability must be set before enabling, since OnTriggerEnter2D
 * dereferences it.
 */
using UnityEngine;

public class HitBox : MonoBehaviour
{
    private Ability ability;
    public Ability Ability { set => ability = value; get => ability; }

    PolygonCollider2D _hitboxCollider;

    private void Awake()
    {
        _hitboxCollider = GetComponent<PolygonCollider2D>();
        _hitboxCollider.enabled = false;
    }

    public void enableHitbox()
    {
        _hitboxCollider.enabled = true;
    }

    public void disableHitbox()
    {
        _hitboxCollider.enabled = false;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (ability.Owner.State == CharacterStatus.Frozen || ability.Owner.State == CharacterStatus.Imprisoned)
            return;
        ability.defaultOnHitTargetCallback(other);
    }
}
