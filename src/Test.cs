/*
 * Each Space press spawns testObject at a random integer position and destroys it five seconds
 * later.
 */
using UnityEngine;

public class Test : MonoBehaviour
{
    public GameObject testObject;

    void Start()
    {
        
    }

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Space))
        {
            // Integer Random.Range excludes its maximum, so x runs from -20 to 19.
            Vector3 randomPos = new Vector3(Random.Range(-20, 20), Random.Range(-15, 15), Random.Range(0, 30));
            Destroy(Instantiate(testObject, randomPos, Quaternion.identity), 5);
        }
    }
}
