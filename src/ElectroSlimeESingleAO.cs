/*
 * An orb that circles aroundPoint at a fixed radius and hits whatever enters its trigger. The
 * spawner must set aroundPoint before Start runs, or the orb removes itself.
 */
using UnityEngine;

/// <summary>
/// 绕玩家公转的武器
/// </summary>
public class ElectroSlimeESingleAO : AbilityObject
{
    public float angularSpeed = 180f;       // 角速度
    public float aroundRadius = 4f;         // 半径
    public float liveTime = 10f;
    public Transform aroundPoint;           // 中心点                     
    public float angled;
    // Start is called before the first frame update
    void Start()
    {
        if (aroundPoint == null)
        {
            Destroy(gameObject);
            return;
        }


        Vector3 vec = (aroundPoint.rotation * Vector3.forward) * aroundRadius;
        // This starting spot only lasts until the first Update, which recomputes the position from
        // angled.
        transform.position = new Vector3(vec.x, aroundPoint.position.y, vec.z);
        Destroy(gameObject, liveTime);
    }

    // Update is called once per frame
    void Update()
    {
        // The angle is measured clockwise from straight up: 0 degrees puts the orb 4 units above
        // the center, and 90 degrees puts it 4 units to the right. At 180 degrees per second it
        // makes half a turn each second.
        angled += angularSpeed * Time.deltaTime % 360;
        float x = aroundRadius * Mathf.Sin(angled * Mathf.Deg2Rad);
        float y = aroundRadius * Mathf.Cos(angled * Mathf.Deg2Rad);
        transform.position = new Vector3(x, y, 0) + aroundPoint.position;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        ability.defaultOnHitTargetCallback(other, null);
    }
}
