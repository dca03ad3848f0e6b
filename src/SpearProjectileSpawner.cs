/*
 * Fires a sweeping fan of pooled spear projectiles aimed at the nearest enemy. Start rotates the
 * spawner toward that enemy, or toward the owner's animator facing, or down, then starts the
 * Execute coroutine and schedules its own destruction. Execute sweeps a base angle out and back,
 * and at each step ShotOnce plays a random shoot clip and fires a fan of spears offset from that
 * base.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpearProjectileSpawner : AbilityObject
{
    public GameObject[] Spears;
    public float shootInterval = 0.3f;

    public int basePhiRange = 60;
    public int basePhiInterval = 5;
    public int phiRange = 150;
    public int phiInterval = 30;

    Timer timer;

    private void Start()
    {
        Character target = CommonTool.FindCloestEnemy(ability.Owner, 100);
        Vector3 direction;
        if (target == null)
        {
            direction = Vector3.down;
            if (ability.Owner != null)
            {
                float x = ability.Owner.Animator.GetFloat("horizontal");
                float y = ability.Owner.Animator.GetFloat("vertical");
                direction = new Vector3(x,y,0);
            }
        }
        else
        {
            direction = (target.transform.position - ability.Owner.transform.position).normalized;
        }
 
        float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        // Subtracting 90 degrees points the object's local up axis along direction; ShotOnce reads
        // this z rotation back as its angle origin.
        transform.rotation = Quaternion.AngleAxis(angle - 90f, Vector3.forward);
        StartCoroutine(Execute());
        // The lifetime covers both sweeps. With defaults, 60 / 5 = 12 (integer division) and 12 *
        // 0.3 * 2 + 0.5 = 7.7 s. The 26th and last shot fires at 25 * 0.3 = 7.5 s, before
        // destruction.
        Destroy(gameObject, basePhiRange / basePhiInterval * shootInterval * 2 + 0.5f);
    }

    IEnumerator Execute()
    {
        // basePhi runs 0, 5, ..., 60 (13 shots), then the return loop runs 60 back to 0, so the 60
        // step fires twice in a row.
        for (int basePhi = 0; basePhi <= basePhiRange; basePhi += basePhiInterval)
        {
            ShotOnce(basePhi);
            yield return new WaitForSeconds(shootInterval);
        }
        for (int basePhi = basePhiRange; basePhi >= 0; basePhi -= basePhiInterval)
        {
            ShotOnce(basePhi);
            yield return new WaitForSeconds(shootInterval);
        }
    }

    void ShotOnce(int basePhi)
    {
        if(ability.AbilityInfo.acShoots != null && ability.AbilityInfo.acShoots.Length != 0){
            int random = Random.Range(0, ability.AbilityInfo.acShoots.Length);
            Singleton<AudioManager>.Instance.PlaySound(ability.AbilityInfo.acShoots[random], 1f);
        }
        for (int phi = 0; phi <= phiRange; phi += phiInterval)
        {
            // Each spear's angle in degrees is basePhi + phi + the spawner's z rotation. With
            // phiRange 150 and phiInterval 30, phi takes 0..150 in six steps, giving six spears
            // per shot across 150 degrees.
            float tempcos = Mathf.Cos((basePhi + phi + transform.rotation.eulerAngles.z) * Mathf.Deg2Rad);
            float tempsin = Mathf.Sin((basePhi + phi + transform.rotation.eulerAngles.z) * Mathf.Deg2Rad);
            Vector2 direction = new Vector2(tempcos, tempsin);

            int rand = Random.Range(0, Spears.Length);
            PoolProjectile arrow = PoolManager.SpawnObject(Spears[rand], transform.position, Quaternion.identity).GetComponent<PoolProjectile>();
            arrow.Setup(ability);
            arrow.Direction = direction;
        }
    }
}
