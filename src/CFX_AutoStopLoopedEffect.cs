/*
 * Each enable restarts a countdown from effectDuration; when it runs out the particle system and
 * its children stop, and any CFX_Demo_Translate on the object is disabled.
 */
using UnityEngine;

[RequireComponent(typeof (ParticleSystem))]
public class CFX_AutoStopLoopedEffect : MonoBehaviour {
	public float effectDuration = 2.5f;
	private float _currentDuration;
	
	
	void OnEnable() {
		_currentDuration = effectDuration;
	}
	
	
	// Update is called once per frame
	void Update() {
		if (_currentDuration > 0) {
			_currentDuration -= Time.deltaTime;
			
			if (_currentDuration <= 0) {
				GetComponent<ParticleSystem>().Stop(true);
				
				CFX_Demo_Translate trans = gameObject.GetComponent<CFX_Demo_Translate>();
				if (trans != null) trans.enabled = false;
			}
		}
	}
}
