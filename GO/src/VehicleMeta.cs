using UnityEngine;

public class VehicleMeta
{
	public VehiclePrefab Prefab;
	public int Speed;
	public int Defence;
	public int TurretRotationSpeed;
	public int viewDistance;
	public int NoFireRadius;
	public bool ArcFire;
	public int HP;
	public AmmoMeta Ammunition;
	
	/// <summary>
	/// Places a copy of the vehicle's prefab on the start point.
	/// </summary>
	public Vehicle InstantiatePrefab(Transform startPoint) {
		GameObject prefab = Resources.Load("Vehicles/" + Prefab) as GameObject;
		if (prefab == null) {
			return null;
		}
		
		GameObject v = Object.Instantiate(prefab, startPoint.position, startPoint.rotation) as GameObject;
		return v.GetComponent<Vehicle>();
	}
}
