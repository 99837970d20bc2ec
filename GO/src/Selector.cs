/*
 * Spins a selection marker about the Y axis at 30 degrees per second, hides its mesh when the
 * component is disabled and shows it again when enabled.
 */
using UnityEngine;

public class Selector : MonoBehaviour {
	private Transform myTransform;
	private MeshRenderer myRender;
	
	void Awake() {
		myTransform = transform;
		myRender = myTransform.GetComponent<MeshRenderer>();
	}
	
	void Update() {
		// rotation around Y axis
		myTransform.Rotate(0f, Time.deltaTime * -30, 0f);
	}
	
	// manual hide
	void OnDisable() {
		myRender.enabled = false;
	}
	
	void OnEnable() {
		myRender.enabled = true;
	}
}
