using UnityEngine;
using System.Collections;

public class LifeBar : MonoBehaviour
{
	[System.NonSerialized]
	public int currentHP;
	
	private int maxHP;
	private Vehicle vehicle;
	
	/// <summary>
	/// HP is set before the first Start, since a network view may send it at once.
	/// </summary>
	void Awake() {
		vehicle = transform.parent.GetComponent<Vehicle>();
		maxHP = DataStore.GetVehicle(vehicle.prefab).HP;
		currentHP = maxHP;
	}
	
	/// <summary>
	/// Returns true when the vehicle is dead.
	/// </summary>
	public bool subtractHP(int pow) {
		return setHP(currentHP - pow);
	}
	
	/// <summary>
	/// HP stays between 0 and the vehicle's HP; returns true when it is 0.
	/// </summary>
	public bool setHP(int hp) {
		currentHP = (int) Mathf.Clamp(hp, 0, maxHP);
		return currentHP == 0;
	}
	
	/// <summary>
	/// Waits the reload time, given in hundredths of a second, then reports the gun ready.
	/// </summary>
	public IEnumerator reload(int time) {
		yield return new WaitForSeconds(time * 0.01f);
		vehicle.reloaded();
	}
}
