/*
 * Spins a waypoint ring about its z axis at 60 degrees per second and fades it in when it starts.
 * Nap calls fadeIn and fadeOut on hover to switch the ring between a stopped dark state and a
 * spinning white state.
 */
using UnityEngine;
using System.Collections;

public class NapRing : MonoBehaviour {
	private const float defaultSpeed = 60;

	private float rSpeed = defaultSpeed;
	private float arrowAlpha;
	private Transform myTransform;
	private Color cl;
	private Material myMaterial;

	void Awake() {
		myMaterial = renderer.material;
		myTransform = transform;

		cl = myMaterial.color;
	}

	void Start() {
		StartCoroutine(appear());
	}

	IEnumerator appear() {
		arrowAlpha = 0;

		while (arrowAlpha < 1.1f) {
			// The growing alpha is added on top of the material's starting colour, in steps of 0.1
			// every 0.03 s.
			myMaterial.color = cl + Color.black * arrowAlpha;
			yield return new WaitForSeconds(0.03f);
			arrowAlpha += 0.1f;
		}
		
		// Ends with one full unit of alpha added to the base colour.
		myMaterial.color = cl + Color.black;
	}
	
	void Update() {
		myTransform.Rotate(0f, 0f, Time.deltaTime * rSpeed);
	}

	public void fadeIn() {
		rSpeed = 0;
		cl = new Color(0, 0, 0, 0.7f);
		renderer.material.color = cl;
	}

	public void fadeOut() {
		rSpeed = defaultSpeed;
		cl = Color.white;
		renderer.material.color = cl;
	}
}
