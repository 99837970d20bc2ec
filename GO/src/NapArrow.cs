/*
 * Fades the attached material's alpha from 0 up to 0.8 in steps of 0.1 every 0.05 s, then back
 * down every 0.06 s. It then deactivates the object, and OnDisable destroys it, so each arrow
 * shows only once.
 */
using UnityEngine;
using System.Collections;

public class NapArrow : MonoBehaviour {
	void Start() {
		StartCoroutine(fade());
	}
	
	IEnumerator fade() {
		Material mat = renderer.material;
		float arrowAlpha = 0f;
		
		while (arrowAlpha < 0.8) {
			mat.color = new Color(mat.color.r, mat.color.g, mat.color.b, arrowAlpha);
			yield return new WaitForSeconds(0.05f);
			arrowAlpha += 0.1f;
		}
		
		while (arrowAlpha > 0.01) {
			mat.color = new Color(mat.color.r, mat.color.g, mat.color.b, arrowAlpha);
			yield return new WaitForSeconds(0.06f);
			arrowAlpha -= 0.1f;
		}
		
		gameObject.SetActive(false);
	}
	
	void OnDisable() {
		Destroy(gameObject);
	}
}
