/*
 * Marks one queued waypoint. It caches its position and its napRing child, and it reacts to hover
 * only after a 0.2 s delay. Markers tagged "nap" report hover to their vehicle's napOver with
 * their index, while other markers fade their own ring. The fields vehicle and index are not
 * serialized and are set by whatever code creates the marker.
 */
using UnityEngine;
using System.Collections;
using GO;

public class Nap : MonoBehaviour {
	[System.NonSerialized]
	public Vehicle vehicle;
	[System.NonSerialized]
	public int index;
	[System.NonSerialized]
	public Vector3 myPosition;

	private bool canFade;
	private NapRing napRing;
	private GameObject ring;
	
	void Awake() {
		myPosition = transform.position;
		ring = transform.Find("napRing").gameObject;
		
		animation["move"].speed = 0.7f;
		napRing = ring.GetComponent<NapRing>();
	}
	
	void Start () {
		StartCoroutine(enableFade());
	}
	
	public void visible(bool trigger) {
		ring.SetActive(trigger);
		gameObject.SetActive(trigger);
	}
	
	public void destroy() {
		Destroy(gameObject);
	}
	
	IEnumerator enableFade() {
		// The delay keeps a marker that spawns under the cursor from reacting right away.
		yield return new WaitForSeconds(0.2f);
		canFade = true;
	}
	
	void OnMouseEnter() {
		if (canFade) {
			if (tag == "nap") {
				vehicle.napOver(true, index);
			} else {
				fadeIn();
			}
		}
	}
	
	void OnMouseExit() {
		if (canFade) {
			if (tag == "nap") {
				vehicle.napOver(false, index);
			} else {
				fadeOut();
			}
		}
	}
	
	public void fadeIn() {
		napRing.fadeIn();
	}
	
	public void fadeOut() {
		napRing.fadeOut();
	}
}
