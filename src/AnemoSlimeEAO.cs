/*
 * Shield object that heals the living party once when it starts and absorbs damage until its HP
 * runs out or ten seconds pass. It also moves to whichever character is swapped in.
 */
using UnityEngine;

public class AnemoSlimeEAO : AbilityObject
{
    public GameObject heal;

    private float HP = 500;
    private float liveTime = 10f;
    public bool setupDone = false;
    private float target = 2.5f;
    void Start()
    {
        // Setup must run before Start, because this reads ability.Owner. The 500 default is
        // replaced by 35% of the owner's max HP, so 1000 max HP gives 350.
        HP = ability.Owner.CharacterInfo.maxHP * 0.35f;
        Instantiate(heal, ability.Owner.transform.position + new Vector3(0, 1, 0), Quaternion.identity);
        transform.SetParent(ability.Owner.transform);
        transform.localPosition = new Vector3(0, 0.5f, 0);
        // Starts at zero scale; Update grows x and y toward 2.5 at 10 units per second, which
        // takes about 0.25 seconds.
        transform.localScale = Vector3.zero;

        ability.Owner.AnemoSlimeEAOShield = this;
        CharacterManager.Instance.OnCharacterSwaped += CharacterSwapedHandler;
        Destroy(gameObject, liveTime);
        foreach(Character character in CharacterManager.Instance.Characters){
            // Each character that is alive and neither Death nor Stopped is healed by 15% of its
            // own max HP.
            if(character.CharacterInfo.HP > 0 && character.State != CharacterStatus.Death && character.State != CharacterStatus.Stopped)
                character.CharacterInfo.TakeHeal(character.CharacterInfo.maxHP*0.15f);
        }
    }

    public void TakeDamage(float amount){
        HP -= amount;
        if(HP <= 0){
            ability.Owner.AnemoSlimeEAOShield = null;
            Destroy(gameObject);
        }
    }

    void Update()
    {
        if(!setupDone){
            float temp = Mathf.MoveTowards(transform.localScale.x, target, Time.deltaTime*10f);
            transform.localScale = new Vector3(temp, temp, 1f);
            // MoveTowards returns the target value itself once it is within one step, so this
            // equality does end the growth.
            if(temp == target){
                setupDone = true;
            }
        }
    }
    void OnDestroy(){
        ability.Owner.AnemoSlimeEAOShield = null;
        CharacterManager.Instance.OnCharacterSwaped -= CharacterSwapedHandler;
    } 
    private void CharacterSwapedHandler(Character oldCharacter, Character newCharacter){
        oldCharacter.AnemoSlimeEAOShield = null;
        newCharacter.AnemoSlimeEAOShield = this;
        transform.SetParent(newCharacter.transform);
        transform.localPosition = new Vector3(0, 0.5f, 0);
    }

}
