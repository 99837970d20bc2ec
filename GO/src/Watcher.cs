/*
 * Holds a single coroutine that only waits 1.5 s.
 */
using System.Collections;
using UnityEngine;
using GO;

public class Watcher : MonoBehaviour {
	IEnumerator someoneLost() {
		yield return new WaitForSeconds(1.5f);
	}
}
