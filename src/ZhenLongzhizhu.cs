using UnityEngine;
using UnityEngine.Assertions;
/// <summary>
/// Contact damage: anything that enters the trigger is passed to the ability's hit callback.
/// </summary>
public class LongTouCharacterAO : AbilityObject
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        ability.defaultOnHitTargetCallback(other, null);
    }
}
public class ZhenLong : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
