/*
 * Tank gun whose shell takes time to arrive. Fire waits 0.05 s, plays the sound and flash, and
 * raycasts forward up to the horizontal distance to the target. On a hit it waits distance / 700
 * s, pushes the rigidbody, spawns an explosion and deals a direct hit at full Pow. On a miss it
 * waits the same way, deals capped splash damage around the target point and sets up a ground
 * burst through TExplosion. targetHit reads the hit field as the latest raycast left it.
 */
using UnityEngine;
using System.Collections;

namespace GO.Battle
{
	public class TAmmo : Ammunition
	{
		public Transform explosion;
		public int bulletDrugPow = 12;
		
		private RaycastHit hit;
		
		private ParticleEmitter fireFx;
		private Light fireFxLight;
		
		
		
		new void Awake()
		{
			AmmoType = Type.Tank;
			Transform t = transform.Find("fire fx");
			fireFx = t.GetComponent<ParticleEmitter>();
		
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
			yield return new WaitForSeconds(0.05f); // лаг выстрела
			audio.Play();
			fireFx.Emit(1);
			if(fireFxLight) StartCoroutine(fireLight());
			
			float distance = Vector2.Distance(new Vector2(trPos.x, trPos.z), new Vector2(transform.position.x, transform.position.z));
			
			if(Physics.Raycast(transform.position, transform.forward, out hit, distance))
				StartCoroutine( targetHit(trPos) );
			else
				StartCoroutine( targetMiss(trPos, distance) );
		}
		
		
		private IEnumerator targetHit(Vector3 trPos)
		{
			// 700 units per second: a hit 140 units away lands after 0.2 s.
			yield return new WaitForSeconds(hit.distance / 700f); // лаг попадания
			
			if(hit.rigidbody)
			{
				Vector3 forcePoint = hit.point - ((trPos - hit.point).normalized*2);
				// Here the force origin is fixed at world height 1, not relative to the hit.
				forcePoint = new Vector3(forcePoint.x, 1, forcePoint.z);
				// With bulletDrugPow 12, a hit at 50 units gets (350 - 50) * 0.1 * 12 * 5 = 1800.
				hit.rigidbody.AddExplosionForce( ((350 - hit.distance) * 0.1f * bulletDrugPow * 5), forcePoint, 30);
			}
			
			Transform expl = Instantiate(explosion, hit.point, Quaternion.LookRotation(trPos-hit.point, Vector3.up)) as Transform;
			NewBullet().DirectHit(hit.collider, hit.point);
			Destroy(expl.gameObject, 2);
		}
		
		
		
		private IEnumerator targetMiss(Vector3 trPos, float distance)
		{
			yield return new WaitForSeconds(distance / 700f); // лаг попадания по земле
			
			Bullet bullet = NewBullet();
			Collider[] colliders = Physics.OverlapSphere(trPos, Param.ExplRadius);
			System.Collections.Generic.List<Transform> hits = new System.Collections.Generic.List<Transform>();
			
			foreach(Collider c in colliders)
			{
				// Only solid colliders with a rigidbody are hurt, and hits keeps it to one hit per
				// transform.
				if(c.isTrigger || !c.rigidbody) continue;
				
				if(hits.Contains(c.transform)) continue;
				hits.Add(c.transform);
				
				
				float hitDistance = Vector3.Distance(trPos, c.transform.position);
				if(hitDistance < 1) hitDistance = 1;
				
				float hitPow = Param.ExplRadius / hitDistance;
				// ExplRadius 10, distance 5, Pow 100: hitPow 2 and damage 4 / 2 * 100 = 200, which
				// is then capped at Pow / 2 = 50.
				float damage = (hitPow * hitPow) / 2 * Param.Pow;
				
				bullet.ExplosionHit(c.collider, trPos, (int)Mathf.Min(damage, Param.Pow/2f));
				// Push is bulletDrugPow * 200, which is 2400 with the default of 12.
				c.rigidbody.AddExplosionForce(bulletDrugPow * 200, trPos, Param.ExplRadius);
			}
			
			Transform expl = Instantiate(explosion, trPos, Quaternion.identity) as Transform;
			// Only the miss path calls missExplosion, which sets up the ground mark and its fade.
			expl.GetComponent<TExplosion>().missExplosion();
		}
		
		
		private IEnumerator fireLight()
		{
			fireFxLight.enabled = true;
			yield return new WaitForSeconds(0.1f);
			fireFxLight.enabled = false;
		}
	}
}
