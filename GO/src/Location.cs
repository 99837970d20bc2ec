using UnityEngine;

/// <summary>
/// A map's start points: children "Player1" and "Player2" each hold that player's points in order.
/// </summary>
public class Location : MonoBehaviour
{
	public static Location Instance { get; private set; }
	
	void Awake() {
		Instance = this;
	}
	
	public Transform[] PlayerWaypoints(byte playerNum) {
		Transform player = transform.Find("Player" + playerNum);
		Transform[] points = new Transform[player.childCount];
		int i = 0;
		foreach (Transform t in player) {
			points[i++] = t;
		}
		return points;
	}
	
	/// <summary>
	/// The start points are only needed until the vehicles are placed.
	/// </summary>
	public void DestroyWaypoints() {
		foreach (Transform t in transform) {
			Destroy(t.gameObject);
		}
	}
}
