/*
 * Artillery weapon that launches a physics missile. After 0.1 s, Fire plays the sound and muzzle
 * flash and spawns MissilePrefab 15 units ahead and 5 up. It gives the missile's AExplosion a new
 * Bullet and pushes it with a force that grows with the horizontal distance to the target.
 */
using UnityEngine;
using System.Collections;

namespace GO.Battle
{
	public class AAmmo : Ammunition
	{
		public Transform MissilePrefab;
		
		private ParticleEmitter fireFx;
		private Light fireFxLight;
		private Transform myTr;
	
		
		new void Awake()
		{
			AmmoType = Type.Artillery;
			
			myTr = transform;
			
			Transform t = myTr.Find("fire fx");
			fireFx = t.GetComponent<ParticleEmitter>();
			
			// Without dynamic lights the Light is destroyed, so fireFxLight stays null and the
			// flash coroutine is skipped.
			if(Settings.dynamicLights)
				fireFxLight = t.GetComponent<Light>();
			else
				Destroy(t.GetComponent<Light>());
		}
		
		
		public override void Fire(Vector3 trPos)
		{
			StartCoroutine(fire(trPos));
		}
		
		
		private IEnumerator fire(Vector3 trPos)
		{
			yield return new WaitForSeconds(0.1f);
			audio.Play();
			fireFx.Emit(1);
			if(fireFxLight) StartCoroutine(fireLight());
			
			Vector3 p = myTr.position + (myTr.forward * 15) + (Vector3.up * 5); 
			
			Transform missile = Instantiate(MissilePrefab, p, myTr.rotation) as Transform;
			missile.GetComponent<AExplosion>().Bullet = NewBullet();
			float distance = Vector2.Distance(new Vector2(trPos.x, trPos.z), new Vector2( myTr.position.x, myTr.position.z));
			// Force in the missile's own axes: up 300 plus distance, forward 20 times distance. A
			// target 50 away gets (0, 350, 1000).
			missile.rigidbody.AddRelativeForce(0, 300 + distance, distance*20);
		}
		
		
		private IEnumerator fireLight()
		{
			fireFxLight.enabled = true;
			yield return new WaitForSeconds(0.1f);
			fireFxLight.enabled = false;
		}
	}
}
