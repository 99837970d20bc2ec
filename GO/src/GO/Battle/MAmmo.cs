/*
 * Machine gun that hits at once along a raycast. Each Fire plays the sound and muzzle effects,
 * then casts forward from the muzzle up to the horizontal distance to the target. On a hit it
 * pushes any rigidbody, places sparks and deals a direct hit at full Pow; on a miss it puts a
 * spark burst at the target point. A coroutine then flashes a tracer line, with all timings scaled
 * by rapidFireDelay.
 */
using UnityEngine;
using System.Collections;

namespace GO.Battle
{
	public class MAmmo : Ammunition
	{
		public float bulletDrugPow = 0.5f;
		
		private RaycastHit hit;
		
		private ParticleEmitter fireFx;
		private Light fireFxLight;
		private LineRenderer line;
		private ParticleEmitter fireLine;
		private ParticleEmitter sparks;
		
		private int rapidFireDelay;
		
		
		new void Awake()
		{
			AmmoType = Type.MachineGun;
			
			line = GetComponent<LineRenderer>();
			Transform t = transform.Find("fire fx");
			fireFx = t.GetComponent<ParticleEmitter>();
			fireLine = transform.Find("fire line").GetComponent<ParticleEmitter>();
			sparks = transform.Find("sparks").GetComponent<ParticleEmitter>();
			
			// Two less than Param.RapidFireDelay, or 10 if that is not positive. With 12 it is 10:
			// the light stays 0.1 s, the tracer waits 0.05 s and shows 0.02 s.
			rapidFireDelay = Param.RapidFireDelay > 0 ? Param.RapidFireDelay - 2 : 10;
			
			if(Settings.dynamicLights)
				fireFxLight = t.GetComponent<Light>();
			else
				Destroy(t.GetComponent<Light>());
			
			line.enabled = false;
		}
		
		
		
		public override void Fire(Vector3 trPos)
		{
			fire(trPos);
		}
		
		
		
		private void fire(Vector3 trPos)
		{
			// Play is skipped while the clip is still sounding, so rapid shots don't restart it.
			if(!audio.isPlaying) audio.Play();
			fireFx.Emit(1);
			if(fireFxLight) StartCoroutine(fireLight());
			fireLine.Emit(1);
			
			// Only x and z count, so height does not lengthen the ray; the ray follows the muzzle
			// direction, not the line to trPos.
			float distance = Vector2.Distance(new Vector2(trPos.x, trPos.z), new Vector2(transform.position.x, transform.position.z));
			
			if(Physics.Raycast(transform.position, transform.forward, out hit, distance))
			{
				distance = hit.distance;
				
				if(hit.rigidbody != null)
				{
					// The force origin sits 2 units from the hit point on the side away from
					// trPos, then is raised to 1 unit above the hit.
					Vector3 forcePoint = hit.point - ((trPos - hit.point).normalized*2);
					forcePoint = new Vector3(forcePoint.x, hit.point.y+1, forcePoint.z);
					// Force shrinks with range: at 50 units, (350 - 50) * 0.1 * 0.5 * 5 = 75.
					hit.rigidbody.AddExplosionForce( ((350 - hit.distance) * 0.1f * bulletDrugPow * 5), forcePoint, 30);
				}
				
				sparks.transform.position = hit.point;
				sparks.transform.rotation = Quaternion.LookRotation(trPos-hit.point, Vector3.up);
				sparks.localVelocity = Vector3.forward * -50;
				sparks.minEmission = 3;
				sparks.maxEmission = 8;
				
				NewBullet().DirectHit(hit.collider, hit.point);
			} else
			{
				sparks.transform.position = trPos;
				sparks.localVelocity = Vector3.zero;
				sparks.minEmission = 20;
				sparks.maxEmission = 25;
			}
			
			StartCoroutine(bulletsLine(distance));
		}
		
		
		
		private IEnumerator fireLight()
		{
			fireFxLight.enabled = true;
			yield return new WaitForSeconds(rapidFireDelay * 0.01f);
			fireFxLight.enabled = false;
		}
		
		
		private IEnumerator bulletsLine(float d)
		{
			line.SetPosition(0, transform.position + (transform.forward*5));
			// The tracer starts 5 units past the muzzle and ends 3 short of the hit or miss
			// distance.
			line.SetPosition(1, transform.position + (transform.forward * (d - 3)) );
			yield return new WaitForSeconds(rapidFireDelay * 0.005f);
			sparks.Emit(1);
			line.enabled = true;
			yield return new WaitForSeconds(rapidFireDelay * 0.002f);
			line.enabled = false;
		}
	}
}
