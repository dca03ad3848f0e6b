/*
 * Drops a volley of pooled spears on the nearest enemy. A warning sound plays at once and a strike
 * sound 0.7 seconds later. One spear lands on the target and the rest are scattered around it, and
 * the object is removed after 1.7 seconds. If no enemy is found, nothing spawns.
 */
using System;
using UnityEngine;

public class SpearRandomPunctureSpawner : AbilityObject
{
    public int SpearNum = 3;
    public float distance = 8f;
    public AudioClip acWarn;
    public AudioClip acPuncture;

    public GameObject[] Spears;

    private void Start()
    {
        Character target = CommonTool.FindCloestEnemy(ability.Owner,100);
        if (target == null)
        {
            Destroy(gameObject);
            return;
        }
        Singleton<AudioManager>.Instance.PlaySound(acWarn, 0.8f);
        this.AttachTimer(0.7f,()=>
        {
            Singleton<AudioManager>.Instance.PlaySound(acPuncture, 0.95f);
        });
        // SpearNum is used up as a counter. With the default 3, one spear lands on the target and
        // two go to random points within distance of it. A value of 0 or less spawns none.
        if (SpearNum >= 1)
        {
            SpearPuncture spearPuncture;
            // Each spear uses a random prefab. The integer Random.Range excludes Spears.Length, so
            // every index is valid when the array is non-empty.
            spearPuncture = PoolManager.SpawnObject(Spears[UnityEngine.Random.Range(0, Spears.Length)], target.transform.position, Quaternion.identity).GetComponent<SpearPuncture>();
            spearPuncture.Setup(ability);
            SpearNum--;
        }
        while(SpearNum > 0)
        {
            Vector2 pos = UnityEngine.Random.insideUnitCircle * distance + (Vector2)target.transform.position;
            SpearPuncture spearPuncture;
            spearPuncture = PoolManager.SpawnObject(Spears[UnityEngine.Random.Range(0, Spears.Length)], pos, Quaternion.identity).GetComponent<SpearPuncture>();
            spearPuncture.Setup(ability);
            SpearNum--;
        }
        Destroy(gameObject, 1.7f);
    }
}
