/*
 * Runs a tank shell's ground burst. missExplosion caches the mark's material and sets the sparks
 * to a still burst of 20 to 25. After 0.2 s it shows the mark at a random yaw and enables Update,
 * which fades the alpha by 0.01 per second and destroys the object at zero. Update reads mat, so
 * missExplosion must run before the component is enabled.
 */
using UnityEngine;
using System.Collections;

namespace GO.Battle
{
	public class TExplosion : MonoBehaviour
	{
		private Transform mark;
		private Material mat;
		
		
		public void missExplosion()
		{
			mark = transform.Find("explosionMark");

			
			mat = mark.renderer.material;
			
			ParticleEmitter sparks = transform.Find("sparks").GetComponent<ParticleEmitter>();
			sparks.localVelocity = Vector3.zero;
			sparks.minEmission = 20;
			sparks.maxEmission = 25;

			StartCoroutine(placeMark());
		}


		
		
		private void Update()
		{
			if(mat.color.a > 0)
				mat.color -= new Color(0, 0, 0, 0.01f * Time.deltaTime);
			else
				Destroy(gameObject);		
		}
		
		
		
		private IEnumerator placeMark()
		{
			yield return new WaitForSeconds(0.2f);
			mark.Rotate(Vector3.up, Random.Range(1, 355));
			mark.renderer.enabled = true;
			enabled = true;
		}
	}
}
