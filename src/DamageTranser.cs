/*
 * Forwards each damage value taken by the Character on this object to another Character given
 * through SetCharacter, subscribing to OnDamage in Start and unsubscribing in OnDestroy.
 */
using UnityEngine;
using UnityEngine.Assertions;
public class DamageTranser : MonoBehaviour
{
    private Character realCharacter;

    public void SetCharacter(Character c)
    {
        realCharacter = c;
    }

    // Start is called before the first frame update
    void Start()
    {

        // SetCharacter must be called before Start; if it was not, or this object has no
        // Character, nothing is ever forwarded and only a log line is written.
        var myCharacter = GetComponent<Character>();
        if (realCharacter != null && myCharacter != null)
        {
            myCharacter.CharacterInfo.OnDamage.AddListener(OnCharacterDamaged);
        }
        else
        {
            Debug.Log($"DamageTranser realCharacter: {realCharacter} myCharacter: {myCharacter}");
        }
    }

    private void OnCharacterDamaged(float value)
    {
        realCharacter.CharacterInfo.TakeDamage(value);
    }

    private void OnDestroy()
    {
        var myCharacter = GetComponent<Character>();
        if (myCharacter != null)
        {
            myCharacter.CharacterInfo.OnDamage.RemoveListener(OnCharacterDamaged);
        }
    }
}
