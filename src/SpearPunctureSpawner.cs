/*
 * Spawns rings of pooled SpearPuncture spikes stepping outward toward the nearest enemy. Start
 * aims the spawner, fires the first ring at once and registers a repeating timer for the rest.
 * Each Execute plays a warning sound, queues a puncture sound 0.7 s later, places one spike per
 * angle at the current radius and advances nowindex. After the last radius it cancels the timer
 * and destroys itself one second later.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpearPunctureSpawner : AbilityObject
{
    public AudioClip acWarn;
    public AudioClip acPuncture;
    public GameObject[] Spears;
    /// <summary>
    /// rhoList[i] is the radius for ring i and phiDList[i] its angles; both are read with the same
    /// nowindex, so phiDList needs at least as many rows as rhoList.
    /// </summary>
    public float[] rhoList = { 4, 10, 16, 22 };
    public float[][] phiDList = {
        new float[] {30,90,150},
        new float[] {30,60,90,120,150},
        new float[] {30,60,90,120,150},
        new float[] {30,45,60,75,90,105,120,135,150},
    };

    public float interval = 0.8F;

    Timer timer;
    int nowindex;
    private void Start()
    {
        nowindex = 0;
        Character target = CommonTool.FindCloestEnemy(ability.Owner, 100);
        // With no enemy in range the spawner removes itself and no ring fires.
        if (target == null)
        {
            Destroy(gameObject);
            return;
        }
        Vector3 direction = (target.transform.position - ability.Owner.transform.position).normalized;
        float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        transform.rotation = Quaternion.AngleAxis(angle - 90f, Vector3.forward);

        Execute();
        timer = Timer.Register(interval, Execute, null, true);
    }

    void Execute()
    {
        Singleton<AudioManager>.Instance.PlaySound(acWarn, 0.8f);
        this.AttachTimer(0.7f, ()=>{
            Singleton<AudioManager>.Instance.PlaySound(acPuncture, 0.95f);
        });
        List<Vector3> pointList = GetPoints(rhoList[nowindex], phiDList[nowindex]);
        foreach (Vector3 point in pointList)
        {
            int rand = Random.Range(0, Spears.Length);
            PoolManager.SpawnObject(Spears[rand], point, Quaternion.identity).GetComponent<SpearPuncture>().Setup(ability);
        }
        nowindex++;
        if (nowindex >= rhoList.Length) 
        {
            nowindex = 0;
            timer.Cancel();
            Destroy(gameObject, 1f);
        }
    }

    private List<Vector3> GetPoints(float rho, float[] phiList)
    {
        List<Vector3> points = new List<Vector3>();

        foreach (float phiD in phiList)
        {
            // Angles are measured from local +x, so 90 is the aim direction and 30..150 spans a
            // 120-degree arc around it. For example, rho 4 and phi 90 give local (0, 4).
            // TransformPoint then applies the spawner's rotation, position and scale.
            float x = rho * Mathf.Cos(phiD * Mathf.Deg2Rad);
            float y = rho * Mathf.Sin(phiD * Mathf.Deg2Rad);
            Vector3 point = new Vector3(x, y, 0);
            point = transform.TransformPoint(point);
            points.Add(point);
        }

        return points;
    }
}
