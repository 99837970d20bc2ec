using System;

/// <summary>
/// Vehicle and ammunition values from the server's item line: one record per vehicle, records
/// separated by ';', fields by ','.
/// </summary>
public static class DataStore
{
	public static VehicleMeta[] Vehicles = new VehicleMeta[Enum.GetValues(typeof(VehiclePrefab)).Length];
	
	public static VehicleMeta GetVehicle(VehiclePrefab prefab) {
		return Vehicles[(byte) prefab];
	}
	
	/// <summary>
	/// Fields: prefab, Speed, Defence, TurretRotationSpeed, viewDistance, NoFireRadius, ArcFire (0/1),
	/// HP, ammunition prefab, FireRadius, Reload, RapidFire, RapidFireDelay, Pow, ExplRadius.
	/// </summary>
	public static void Load(string items) {
		foreach (string record in items.Split(';')) {
			string[] f = record.Trim().Split(',');
			VehicleMeta v = new VehicleMeta {
				Prefab = (VehiclePrefab) Enum.Parse(typeof(VehiclePrefab), f[0]),
				Speed = int.Parse(f[1]),
				Defence = int.Parse(f[2]),
				TurretRotationSpeed = int.Parse(f[3]),
				viewDistance = int.Parse(f[4]),
				NoFireRadius = int.Parse(f[5]),
				ArcFire = f[6] == "1",
				HP = int.Parse(f[7]),
				Ammunition = new AmmoMeta {
					Prefab = (AmmoPrefab) Enum.Parse(typeof(AmmoPrefab), f[8]),
					FireRadius = int.Parse(f[9]),
					Reload = int.Parse(f[10]),
					RapidFire = int.Parse(f[11]),
					RapidFireDelay = int.Parse(f[12]),
					Pow = int.Parse(f[13]),
					ExplRadius = int.Parse(f[14])
				}
			};
			Vehicles[(byte) v.Prefab] = v;
		}
	}
}
