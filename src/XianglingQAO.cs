/*
 * An orb that circles the ability's owner at aroundRadius and hits whatever enters its trigger,
 * for liveTime seconds. Without an ability it removes itself at once.
 */
using UnityEngine;

/// <summary>
/// 绕玩家公转的武器
/// </summary>
public class XianglingQAO : AbilityObject
{
    public float angularSpeed = 180f;       // 角速度
    public float aroundRadius = 4f;         // 半径
    public float liveTime = 10f;            // 存在时间
    private Transform aroundPoint;          // 中心点                     
    private float angled;
    // Start is called before the first frame update
    void Start()
    {
        if(ability == null)
        {
            Destroy(gameObject);
            return;
        }
        // The center is the owner's transform, so the orbit moves with the owner.
        aroundPoint = ability.Owner.transform;
        Vector3 vec = (aroundPoint.rotation * Vector3.forward) * aroundRadius;
        transform.position = new Vector3(vec.x, aroundPoint.position.y, vec.z);
        Destroy(gameObject, liveTime);
    }

    // Update is called once per frame
    void Update()
    {
        // Each frame adds angularSpeed × frame time, so 180 × 0.02 gives 3.6 degrees. An angle of
        // 0 sits directly above the center.
        angled += angularSpeed * Time.deltaTime % 360;
        float x = aroundRadius * Mathf.Sin(angled * Mathf.Deg2Rad);
        float y = aroundRadius * Mathf.Cos(angled * Mathf.Deg2Rad);
        transform.position = new Vector3(x, y, 0) + aroundPoint.position;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        ability.defaultOnHitTargetCallback(other,null);
    }
}
