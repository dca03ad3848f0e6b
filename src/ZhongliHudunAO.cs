/*
 * Removes itself 10 seconds after it starts and has no other behaviour.
 */
using UnityEngine;

public class ZhongliHudunAO : AbilityObject
{
    void Start()
    {
        Destroy(gameObject, 10f);
    }

    void Update()
    {
        
    }
}
