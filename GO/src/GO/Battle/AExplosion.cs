/*
 * Handles a missile's impact. On the first solid collider it freezes the body, hides the
 * projectile, plays effects and deals area damage through the Bullet set by the launcher. Damage
 * falls off with the square of radius over distance; the collider touched gets a direct hit and
 * the rest get explosion hits. A ground impact shows a scorch mark that Update fades before
 * destroying the object; other impacts destroy it after 2 s.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace GO.Battle
{
	public class AExplosion : MonoBehaviour
	{
		private Material mat;
		private Transform myTr;
		
		[System.NonSerialized]
		public Bullet Bullet;
		
		public int bulletDrugPow = 25;
		
		
		private void Awake()
		{
			myTr = transform;
		}
		
		
		private void OnTriggerEnter(Collider c)
		{
			// Triggers are ignored, so only solid contact detonates; disabling the collider next
			// keeps it from detonating twice.
			if(c.isTrigger) return;
			
			AmmoMeta meta = Bullet.Ammo.Param;
			rigidbody.isKinematic = true;
			collider.enabled = false;
			
			Transform bullet = myTr.Find("bullet");
			bullet.renderer.enabled = false;
			bullet.GetComponent<ParticleEmitter>().emit = false;
			
			explosionFX(c.tag == "ground");
			
			
			Vector3 pos = myTr.position;
			
			Collider[] colliders = Physics.OverlapSphere(pos, meta.ExplRadius);
			List<Transform> hits = new List<Transform>();
			foreach(Collider col in colliders)
			{
				// Skips triggers and anything with neither a rigidbody nor the ReceiveHitByBullet
				// tag; the hits list stops a transform with several colliders from being hit more
				// than once.
				if(col.isTrigger || (!col.rigidbody && col.tag != "ReceiveHitByBullet")) continue;
				if(hits.Contains(col.transform)) continue;
				hits.Add(col.transform);
				
				float distance = Vector3.Distance(pos, col.transform.position);
				if(distance < 1) distance = 1;
				
				float hitPow = meta.ExplRadius / distance;
				// Distance is floored at 1. Example: ExplRadius 10, distance 5, Pow 100 gives
				// hitPow 2 and pow 4 / 2.8 * 100, about 142.9.
				float pow = (hitPow * hitPow) / 2.8f * meta.Pow;
				// Damage and push start at y 0.2 under the impact point.
				Vector3 explPos = new Vector3(pos.x, 0.2f, pos.z);
				
				// The touched collider takes 85% of Pow plus at most 15% more: with the numbers
				// above, 85 + min(28.6, 15) = 100. Others are capped at Pow / 1.5, so min(142.9,
				// 66.7) truncates to 66.
				if(c.transform == col.transform)
					Bullet.DirectHit(col, explPos, (int)((meta.Pow * 0.85f) + (Mathf.Min(pow*0.2f, meta.Pow * 0.15f))));
				else
					Bullet.ExplosionHit(col, explPos, (int)Mathf.Min(pow, meta.Pow / 1.5f));
				
				if(col.rigidbody)
					col.rigidbody.AddExplosionForce(bulletDrugPow*170, explPos, meta.ExplRadius);					
			}
		}
		
		
		
		private void explosionFX(bool ground)
		{
			float y = myTr.position.y;
			if(ground)
			{				
				StartCoroutine(placeMark());
			} else
			{
				// Bursts above 4.9 units spray sparks backward at 15 to 20 particles.
				if(y > 4.9)
				{
					ParticleEmitter sparks = transform.Find("sparks").GetComponent<ParticleEmitter>();
					sparks.localVelocity = Vector3.forward * -50;
					sparks.minEmission = 15;
					sparks.maxEmission = 20;
				}
				Destroy(gameObject, 2);
			}
			
			audio.Play();
			
			transform.Find("sparks").GetComponent<ParticleEmitter>().enabled = true;
			transform.Find("explosion").GetComponent<ParticleEmitter>().enabled = true;
		}
		
		
		private void Update()
		{
			// Alpha drops 0.01 per second, so a fully opaque mark lasts 100 s before the object is
			// destroyed.
			if(mat.color.a > 0)
				mat.color -= new Color(0, 0, 0, 0.01f * Time.deltaTime);
			else
				Destroy(gameObject);		
		}
		
		
		private IEnumerator placeMark()
		{
			Transform mark = transform.Find("explosionMark");
			mat = mark.renderer.material;
			// mat is assigned before the wait, so it is set before enabled turns Update on.
			yield return new WaitForSeconds(0.2f);
			mark.Rotate(Vector3.up, Random.Range(1, 355));
			mark.renderer.enabled = true;
			enabled = true;
		}
	}
}
