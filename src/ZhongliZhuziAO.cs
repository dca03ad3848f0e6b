using UnityEngine;

public class ZhongliZhuziAO : AbilityObject
{
    // Start is called before the first frame update
    void Start()
    {
        // The whole effect object is destroyed 2.5 seconds after it starts.
        Destroy(gameObject, 2.5f);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
