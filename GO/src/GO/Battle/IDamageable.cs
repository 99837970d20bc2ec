/*
 * Anything that receives a BulletHit through its one method, OnHitByBullet.
 */
namespace GO.Battle
{
	public interface IDamageable
	{
		void OnHitByBullet(BulletHit b);
	}
}
