/*
 * Shakes the object randomly around the point where it was enabled, with a shake radius that fades
 * out.
 */
using UnityEngine;

public class ClawJitter : MonoBehaviour
{
    float indensity = 0.5f;

    private Vector3 oriPosition;
    private void OnEnable()
    {
        oriPosition = transform.position;
        indensity = 0.5f;
    }

    //通过抖动实现落下效果
    void Update()
    {
        if (indensity > 0)
        {
            transform.position = (Vector2)oriPosition + Random.insideUnitCircle * indensity;
            // The radius falls from 0.5 at 1.8 per second, so the shake lasts about 0.28 seconds.
            // The Vector2 cast sets z to 0, and the last offset is left in place.
            indensity -= 1.8f * Time.deltaTime;
        }

    }
}
