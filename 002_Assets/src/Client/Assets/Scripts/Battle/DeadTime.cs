/*
 * Destroys its GameObject deadTime seconds after Awake; later changes to deadTime have no effect.
 */
using UnityEngine;

public class DeadTime : MonoBehaviour {
	public float deadTime = 3;

	void Awake() {
		Destroy(gameObject, deadTime);	
	}
	void Update() {
		
	}
}
