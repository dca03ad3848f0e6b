/*
 * Each time the object is enabled, polls every 0.5 seconds whether its particle system, children
 * included, is still alive, and once it is not either deactivates the object, when OnlyDeactivate
 * is set, or destroys it.
 */
using UnityEngine;
using System.Collections;

[RequireComponent (typeof (ParticleSystem))]
public class CFX_AutoDestructShuriken : MonoBehaviour {
    public bool OnlyDeactivate;

    void OnEnable() {
        StartCoroutine("CheckIfAlive");
    }

    IEnumerator CheckIfAlive () {
        ParticleSystem ps = this.GetComponent<ParticleSystem>();
        
        while(true && ps!=null) {
            yield return new WaitForSeconds(0.5f);

            if (!ps.IsAlive(true)){
                if (OnlyDeactivate) {
                    this.gameObject.SetActive(false);
                    break;
                }
                else {
                    GameObject.Destroy(this.gameObject);
                    break;
                }
            }
        }
    }
}
