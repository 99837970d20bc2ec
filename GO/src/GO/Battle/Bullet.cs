/*
 * Carries the weapon that fired and passes hits to the struck collider's IDamageable. Only
 * colliders tagged platform or ReceiveHitByBullet are hit. The two-argument DirectHit uses the
 * weapon's full Pow.
 */
using UnityEngine;


namespace GO.Battle
{
	// Bullet - untreatable object, performing hits
	public class Bullet
	{
		public Ammunition Ammo;
		
		
		public Bullet(Ammunition ammo)
		{
			Ammo = ammo;
		}
		
		
		private void Hit(Collider collider, Vector3 position, int power, bool direct=true)
		{
			if(collider.tag != "platform" && collider.tag != "ReceiveHitByBullet") return;
			// Colliders without an IDamageable are skipped. direct is true unless ExplosionHit
			// passes false.
			IDamageable dam = (IDamageable) collider.GetComponent(typeof(IDamageable));
			if(dam != null) dam.OnHitByBullet( new BulletHit(this, collider, position, power, direct) );
		}
		
		
		public void DirectHit(Collider collider, Vector3 position)
		{
			Hit(collider, position, Ammo.Param.Pow);
		}
		
		public void DirectHit(Collider collider, Vector3 position, int power)
		{
			Hit(collider, position, power);
		}
		
		public void ExplosionHit(Collider collider, Vector3 position, int power)
		{
			Hit(collider, position, power, false);
		}
	}
}
