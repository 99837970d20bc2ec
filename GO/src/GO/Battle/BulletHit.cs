/*
 * Hit record passed to OnHitByBullet: the Bullet, the collider struck, the point, the damage and
 * whether the hit was direct.
 */
using UnityEngine;

namespace GO.Battle
{
	public class BulletHit
	{
		public Bullet Bullet;
		public Vector3 Position;
		public Collider HitCollider;
		public int Pow;
		public bool Direct;
		
		
		public BulletHit(Bullet bullet, Collider hitCollider, Vector3 position, int power, bool direct)
		{
			Bullet = bullet;
			HitCollider = hitCollider;
			Position = position;
			Pow = power;
			Direct = direct;
		}
	}
}
