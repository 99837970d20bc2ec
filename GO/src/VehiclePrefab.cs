/// <summary>
/// The name is the prefab's under Resources/Vehicles.
/// </summary>
public enum VehiclePrefab
{
	LandRaider,
	AssaultTank,
	TerraHulk
}
