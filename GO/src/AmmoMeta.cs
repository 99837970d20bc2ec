using UnityEngine;
using GO.Battle;

public class AmmoMeta
{
	public AmmoPrefab Prefab;
	public int FireRadius;
	/// <summary>Hundredths of a second.</summary>
	public int Reload;
	public int RapidFire;
	/// <summary>Hundredths of a second.</summary>
	public int RapidFireDelay;
	public int Pow;
	public int ExplRadius;
	
	/// <summary>
	/// Mounts a copy of the ammunition prefab on the turret. Param is set on the prefab first, so the
	/// copy carries it before its Awake runs.
	/// </summary>
	public Ammunition InstantiatePrefab(Transform turret) {
		GameObject prefab = Resources.Load("Ammo/" + Prefab) as GameObject;
		if (prefab == null) {
			return null;
		}
		
		prefab.GetComponent<Ammunition>().Param = this;
		GameObject ammo = Object.Instantiate(prefab, turret.position, turret.rotation) as GameObject;
		ammo.transform.parent = turret;
		return ammo.GetComponent<Ammunition>();
	}
}
