/// <summary>
/// One per ammunition kind; the name is the prefab's under Resources/Ammo.
/// </summary>
public enum AmmoPrefab
{
	MachineGun,
	TankGun,
	Artillery
}
