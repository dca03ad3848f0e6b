/*
 * Drops a rock from rockStartPos, relative to this object, down to this object over fallTime while
 * the fall sound plays. On landing it hides the rock, shows the hit effect, calls
 * ExecuteCameraShake and deals 74908 damage to the character at CharacterManager's active index,
 * unless that character is in the Death or Stopped state.
 */
using UnityEngine;
using UnityEngine.Assertions;
// 钟离 图大王巡按孤使岩案
public class ZhongliTDWXAO : AbilityObject
{
    public GameObject rock;
    public ParticleSystem hitEffect;
    public float fallTime = 1.6f;
    public Vector2 rockStartPos = new Vector2(-10, 18);
    public AudioClip acRockFall;
    public AudioClip acRockHit;

    AudioSource audioSource;

    private void Awake()
    {
        rock.transform.position = transform.TransformPoint(rockStartPos);
        hitEffect.gameObject.SetActive(false);
        audioSource = GetComponent<AudioSource>();
    }

    private void Start()
    {
        audioSource.clip = acRockFall;
        audioSource.Play();
        this.AttachTimer(fallTime, () => {
            RockHit();
        }, (nowTime) => {
            // resTime goes from 1 to 0, so the rock moves linearly from the start offset to this
            // object's position and arrives at fallTime.
            float resTime = 1 - (nowTime / fallTime);
            rock.transform.position = (Vector2)transform.position + new Vector2(rockStartPos.x * resTime, rockStartPos.y * resTime);
        });
    }
    
    private void RockHit()
    {
        rock.SetActive(false);
        hitEffect.gameObject.SetActive(true);

        HitPause.Instance.ExecuteCameraShake(7, 1);
        Character target = CharacterManager.Instance.Characters[CharacterManager.Instance.NowActiveCharacterIndex];
        if (target != null && target.State != CharacterStatus.Death && target.State != CharacterStatus.Stopped)
        {
            target.CharacterInfo.TakeDamage(74908);
        }
    }
}
