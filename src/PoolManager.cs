/*
 * Reuses copies per prefab. Spawning moves and reactivates an inactive copy from that prefab's
 * list, or makes a new one and keeps it. Releasing only deactivates, so the copy stays in its list
 * for the next spawn.
 */
using System.Collections.Generic;
using UnityEngine;

public static class PoolManager
{
    private static Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>();

    public static GameObject SpawnObject(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        // Lists are keyed by the prefab object and made on its first spawn.
        if (!pools.TryGetValue(prefab, out List<GameObject> pool))
        {
            pool = new List<GameObject>();
            pools[prefab] = pool;
        }
        // Copies destroyed by a scene load are dropped.
        pool.RemoveAll(o => o == null);
        foreach (GameObject o in pool)
        {
            if (!o.activeSelf)
            {
                o.transform.position = position;
                o.transform.rotation = rotation;
                o.SetActive(true);
                return o;
            }
        }
        // A new copy is made only when every kept copy is active.
        GameObject obj = Object.Instantiate(prefab, position, rotation);
        pool.Add(obj);
        return obj;
    }

    public static void ReleaseObject(GameObject obj)
    {
        obj.SetActive(false);
    }
}
