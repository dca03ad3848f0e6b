using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Singleton with no behaviour.
/// </summary>
public class CooldownSystem : Singleton<CooldownSystem>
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
