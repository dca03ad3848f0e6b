/*
 * Runs a timed phase: plays the charge music and spawns two speaker characters at fixed positions,
 * each given a ZhongliSpeakerCharacter and a death listener feeding OnSpeakerDeath. If both deaths
 * are reported before 11.8 seconds, the music pauses and the owner loses invincibility and is
 * retagged "Enemy". Otherwise the timer sets failed, spawns the TDWXAO prefab with the same
 * ability and deals 99999 damage to both speakers.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Events;
public class ChargeTDWXAO : AbilityObject
{
    public GameObject TDWXAO;
    public AudioClip chargeBGM;

    public GameObject pfSpeaker;
    public Vector2 speakerLPos = new Vector2(-14, 15);
    public Vector2 speakerRPos = new Vector2(14, 15);

    AudioSource audioSource;

    int totalSpeakerNum = 2;

    bool failed = false;

    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        // Detaching and moving to the origin makes speakerLPos and speakerRPos world positions,
        // independent of the owner.
        this.transform.parent = null;
        transform.position = Vector3.zero;
    }

    private void Start()
    {
        audioSource.clip = chargeBGM;

        audioSource.Play();
        Character speakerLC = Singleton<GameManager>.Instance.InitOneCharacter("ZhongliSpeaker");
        speakerLC.transform.position = speakerLPos;
        speakerLC.CharacterInfo.OnDeath.AddListener(OnSpeakerDeath);
        // character is assigned right after AddComponent, before ZhongliSpeakerCharacter.Start
        // runs and checks it.
        speakerLC.gameObject.AddComponent<ZhongliSpeakerCharacter>().character = speakerLC;

        Character speakerRC = Singleton<GameManager>.Instance.InitOneCharacter("ZhongliSpeaker");
        speakerRC.transform.position = speakerRPos;
        speakerRC.CharacterInfo.OnDeath.AddListener(OnSpeakerDeath);
        speakerRC.gameObject.AddComponent<ZhongliSpeakerCharacter>().character = speakerRC;

        this.totalSpeakerNum = 2;

        this.AttachTimer(11.8f, () =>
        {
            if (totalSpeakerNum >= 1)
            {
                // failed is set before the speakers are damaged, so any OnSpeakerDeath calls
                // caused by that damage skip the success branch.
                this.failed = true;
                GameObject.Instantiate(this.TDWXAO).GetComponent<AbilityObject>().Setup(this.ability);
                speakerLC.CharacterInfo.TakeDamage(99999);
                speakerRC.CharacterInfo.TakeDamage(99999);
            }

        });
    }

    void OnSpeakerDeath()
    {
        // Counts down from 2; only the call that reaches 0 while failed is still false ends the
        // phase as a success.
        totalSpeakerNum--;
        if (totalSpeakerNum == 0 && !this.failed)
        {
            audioSource.Pause();

            ability.Owner.IsInvincible = false;
            this.ability.Owner.gameObject.tag = "Enemy";
        }
    }
}
