/*
 * Fires four timed waves of pooled beams around the nearest enemy, then removes itself. Start
 * looks for a target and destroys the object at once if none is found; otherwise it fills three
 * offset tables and starts Execute. Execute looks for the target again before each wave and passes
 * one table to ExecuteOnePos, which spawns one beam per entry and schedules its sounds and camera
 * shake. Each entry holds a 2D offset from the target in x and y, and a z-rotation in degrees in
 * z.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BeamDanmakuAO : AbilityObject
{
    /// <summary>
    /// Side waves fire three beams each. LeftPos[0] spawns at target + (-12.5, 6.5), turned -30
    /// degrees.
    /// </summary>
    private Vector3[] LeftPos = new Vector3[3];

    private Vector3[] RightPos = new Vector3[3];

    private Vector3[] FrontPos = new Vector3[5];
    public GameObject damakuBeamOneAO;
    public AudioClip acCharge;
    public AudioClip acAttack;
    private Character target;
    private AudioSource audioSource;
    // Start is called before the first frame update
    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        target = CommonTool.FindCloestEnemy(ability.Owner, 100);

        if (target == null)
        {
            Destroy(gameObject);
            return;
        }

        LeftPos[0] = new Vector3(-12.5f,  6.5f, -30);
        LeftPos[1] = new Vector3(5.5f, 6.5f, -30);
        LeftPos[2] = new Vector3(-13f, -4f, -30);
     
        RightPos[0] = new Vector3(12.5f,  6.5f, -150);
        RightPos[1] = new Vector3(-5.5f, 6.5f, -150);
        RightPos[2] = new Vector3(13f, -4f, -150);
        
        FrontPos[0] = new Vector3(-8,  6.5f, -90);
        FrontPos[1] = new Vector3(0, 6.5f, -90);
        FrontPos[2] = new Vector3(8, 6.5f, -90);
        FrontPos[3] = new Vector3(-16,  6.5f, -90);
        FrontPos[4] = new Vector3(16, 6.5f, -90);
        StartCoroutine(Execute());
    }

    /// <summary>
    /// Waves go out at 0, 2, 4 and 6 seconds (left, right, front, front again). The destroy call
    /// comes at 8 seconds with a further 2-second delay, so the object lives about 10 seconds.
    /// </summary>
    private IEnumerator Execute()
    {
        // The target is searched again before each wave so beams aim at the current closest enemy;
        // if none is found, the wave aims where the last one did.
        target = CommonTool.FindCloestEnemy(ability.Owner, 100);
        Vector3 targetPos = target.transform.position;
        ExecuteOnePos(LeftPos, targetPos);
        yield return new WaitForSeconds(2f);

        target = CommonTool.FindCloestEnemy(ability.Owner, 100);
        if (target != null) targetPos = target.transform.position;
        ExecuteOnePos(RightPos, targetPos);
        yield return new WaitForSeconds(2f);
  
        target = CommonTool.FindCloestEnemy(ability.Owner, 100);
        if (target != null) targetPos = target.transform.position;
        ExecuteOnePos(FrontPos, targetPos);
        yield return new WaitForSeconds(2f);

        target = CommonTool.FindCloestEnemy(ability.Owner, 100);
        if (target != null) targetPos = target.transform.position;
        ExecuteOnePos(FrontPos, targetPos);
        yield return new WaitForSeconds(2f);

        Destroy(gameObject,2f);
    }

    private void ExecuteOnePos(Vector3[] NowPos,Vector3 targetPos)
    {
        for (int i = 0; i < NowPos.Length; i++)
        {
            audioSource.clip = acCharge;
            audioSource.Play();
            // One timer is queued per beam, so a 5-entry table gives five attack sounds and shakes
            // 0.8 seconds after the wave.
            this.AttachTimer(0.8f, ()=>
            {
                audioSource.clip = acAttack;
                Singleton<HitPause>.Instance.ExecuteCameraShake(5,0.7f);
                audioSource.Play();
            });
            // Only x and y offset the spawn point and z becomes the rotation. Each beam shares
            // this object's ability through Setup.
            AbilityObject attack = PoolManager.SpawnObject(damakuBeamOneAO, targetPos + new Vector3(NowPos[i].x, NowPos[i].y, 0f), Quaternion.Euler(0f, 0f, NowPos[i].z)).GetComponent<AbilityObject>();
            attack.Setup(ability);
        }
    }
}
