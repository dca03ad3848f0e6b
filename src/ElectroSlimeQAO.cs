/*
 * A lightning aura carried by the current character. Every damageInterval it searches within
 * damageDistance, hits the first Enemy-tagged collider it finds and shows a bolt to it for half a
 * second. It follows the active character across swaps until it is destroyed after liveTime.
 */
using UnityEngine;
using DigitalRuby.LightningBolt;
public class ElectroSlimeQAO : AbilityObject
{
    public GameObject Lightning;
    public AudioSource audioSource;
    public AudioClip hitClip;

    public float damageInterval = 0.8f;
    public float liveTime = 8f;
    public float damageDistance = 4f;
    public LightningBoltScript lightningBoltScript;
    public Vector3 diffPos = new Vector3(0f, 1f, 0f);
    public Vector3 targetDif = new Vector3(0f,0.8f,0f);
    // Start is called before the first frame update
    void Start()
    {
        transform.SetParent(ability.Owner.transform);
        transform.localPosition = diffPos;
        Singleton<CharacterManager>.Instance.OnCharacterSwaped += CharacterSwapedHandler;
        // With the defaults this ticks every 0.8 seconds over an 8-second life.
        this.AttachTimer(damageInterval, Execute,loop:true);
        Destroy(gameObject,liveTime);
    }

    private void Execute()
    {
        Collider2D[] collider = Physics2D.OverlapCircleAll(transform.position, damageDistance);
        for(int i=0;i< collider.Length; i++)
        {
            if (collider[i].gameObject.tag == "Enemy")
            {
                lightningBoltScript.EndPosition = collider[i].transform.position;
                // The collider is kept in a local so the per-tick callback keeps following this
                // one target.
                Collider2D tempcollider = collider[i];
                Lightning.SetActive(true);
                this.AttachTimer(0.5f, ()=>
                {
                    Lightning.SetActive(false);
                },(nowtime)=>
                {
                    // The bolt end follows the target while it exists. Once the collider is gone,
                    // the end stays where it was last set.
                    if(tempcollider)
                        lightningBoltScript.EndPosition = tempcollider.transform.position;
                });
                ability.defaultOnHitTargetCallback(collider[i],null);
                // The break limits each tick to one enemy: the first one in the order the physics
                // query returned.
                break;
            }
        }

    }
    private void OnDestroy()
    {
        Singleton<CharacterManager>.Instance.OnCharacterSwaped -= CharacterSwapedHandler;

    }
    private void CharacterSwapedHandler(Character oldCharacter, Character newCharacter)
    {
        transform.SetParent(newCharacter.transform);
        transform.localPosition = diffPos;
    }
}
