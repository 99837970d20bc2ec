/*
 * Turns touch input into camera moves and Coordinator commands. With one finger, a drag pans and
 * cancels the pending tap. A tap raycasts layer 9 and dispatches by tag; on ground, a press held
 * over 0.3 s places a fip and a shorter one places a nap. Two or more fingers pinch-zoom.
 * WaitingForTouch resets only when all fingers lift or a tap completes, so a drag or pinch never
 * ends as a tap.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Controler_MB : MonoBehaviour
{
	private Coordinator coordinator;
	private Camera cam;
	private CameraControl camCtr;
	
	private RaycastHit hit;
	private Ray ray;
	
	private Vector2 zoom_curDist = new Vector2(0, 0);
	private Vector2 zoom_prevDist = new Vector2(0, 0);
	private float zoom = 0;

	private float pushTime = 0;
	private bool WaitingForTouch = true;
	
	
	
	void Start()
	{
		coordinator = GetComponent<Coordinator>();
		
		cam = Camera.main;
		camCtr = cam.GetComponent<CameraControl>();
	}
	
	
	
	
	/// <summary>
	/// Places a nap at p after a 0.1 s delay.
	/// </summary>
	private IEnumerator doubleTouch(Vector3 p)
	{
		yield return new WaitForSeconds(0.1f);
		coordinator.place_nap(p);
	}
	
	
	
	
	
	
	
	
	void Update()
	{
		int tc = Input.touchCount;
		if(tc == 0)
		{
			WaitingForTouch = true;
			
		} else if(tc == 1)
		{
			// one touch
			Touch t = Input.touches[0];
			if(t.phase == TouchPhase.Moved)
			{
				Vector2 p = t.deltaPosition;
				// Negated and scaled by frame time, so dragging right pans the other way; a
				// 10-pixel drag at 60 fps gives about -4.2.
				float h = p.x * -25f * Time.deltaTime;
				float v = p.y * -25f * Time.deltaTime;

				camCtr.move(v, h);
				
				WaitingForTouch = false;
			} else if( WaitingForTouch )
			{
				if(t.phase == TouchPhase.Began)
					pushTime = Time.time;
				
				if(t.phase == TouchPhase.Ended)
				{
					ray = cam.ScreenPointToRay(t.position);
					if(Physics.Raycast(ray, out hit, 500, 1<<9))
					{
						switch( hit.transform.tag )
						{
							case "nap":
								coordinator.nap_selected(hit);
								break;
								
							case "fip":
								coordinator.fip_selected(hit);
								break;
								
							case "vehicle":
								coordinator.vehicle_selected(hit.transform.name);
								break;
								
							case "opponent":
								coordinator.opponent_selected(hit.transform);
								break;
								
							case "ground":
								// Time from Began to Ended decides: 0.5 s places a fip, 0.2 s a
								// nap.
								if(Time.time - pushTime > 0.3)
									coordinator.place_fip(hit.point);
								else
									coordinator.place_nap(hit.point);
								break;
								
						}
					}
					WaitingForTouch = true;
				}
			}
		} else if(tc > 1)
		{
			// 2 and more touches
			WaitingForTouch = false;
			Touch t1 = Input.touches[0];
			Touch t2 = Input.touches[1];
			
			if(t1.phase == TouchPhase.Moved || t2.phase == TouchPhase.Moved)
			{
				zoom_curDist = t1.position - t2.position;
				// The previous finger positions are rebuilt from deltaPosition, so zoom is this
				// frame's change in spacing times 0.25; spreading from 100 to 120 pixels zooms by
				// 5.
				zoom_prevDist = (t1.position - t1.deltaPosition) - (t2.position - t2.deltaPosition);
				zoom = (zoom_curDist.magnitude - zoom_prevDist.magnitude) * 0.25f;
				
				camCtr.zoom(zoom);
			}
		}
	}
	
	
	
	/*
		EVENTS
	*/
	
	public void OnPauseGame() { enabled = false; }
	void OnResumeGame() { enabled = true; }	
	
	// end of events section
	
}
