/*
 * Abstract base for weapons. It holds the AmmoMeta parameters and the weapon type; each subclass
 * overrides Fire, and NewBullet makes Bullets that refer back to this weapon.
 */
using UnityEngine;

namespace GO.Battle
{
	public abstract class Ammunition : MonoBehaviour
	{
		public AmmoMeta Param;
		
		[System.NonSerialized]
		public Type AmmoType;
		
		
		public virtual void Fire(Vector3 trPos)
		{
			
		}
		
		protected Bullet NewBullet()
		{
			return new Bullet(this);
		}
		
		
		public enum Type
		{
			MachineGun,
			Tank,
			Artillery
		}
	}
}
