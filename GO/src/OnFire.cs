/*
 * Cuts a particle emitter's output to one to three after 35 seconds, then stops emission 25
 * seconds later.
 */
using System.Collections;
using UnityEngine;
public class OnFire : MonoBehaviour {
	private void Start(){
		StartCoroutine(fade());
	}
	private IEnumerator fade(){
		ParticleEmitter em=GetComponent<ParticleEmitter>();
		yield return new WaitForSeconds(35f);
		em.maxEmission=3;
		em.minEmission=1;
		yield return new WaitForSeconds(25f);
		em.emit=false;
	}
}
