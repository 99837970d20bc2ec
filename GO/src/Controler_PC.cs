/*
 * Maps mouse and keyboard to Coordinator commands and camera moves. A left click raycasts layer 9
 * and dispatches by tag: ground places a nap and opponent calls opponent_unselect. A right click
 * places a fip on ground or selects an opponent. Every frame the movement axes pan the camera and
 * the scroll wheel zooms.
 */
using UnityEngine;

public class Controler_PC : MonoBehaviour
{
	Coordinator coordinator;
	
	Camera cam;
	CameraControl camCtr = null;
	
	RaycastHit hit;
	Ray ray;	
	
	
	void Start()
	{
		coordinator = GetComponent<Coordinator>();
		
		cam = Camera.main;
		camCtr = cam.GetComponent<CameraControl>();
	}
	
	
	
	void Update()
	{
		if( Input.GetMouseButtonDown(0) )
		{
			
			ray = cam.ScreenPointToRay (Input.mousePosition);
			if( Physics.Raycast(ray, out hit, 500, 1<<9) )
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
						coordinator.opponent_unselect(hit.transform);
						break;
						
					case "ground":
						coordinator.place_nap(hit.point);
						break;
				}
			}
			
		} else if( Input.GetMouseButtonDown(1) )
		{
			
			ray = cam.ScreenPointToRay (Input.mousePosition);
			if(Physics.Raycast(ray, out hit, 500, 1<<9))
			{
				switch( hit.transform.tag )
				{
					case "ground":
						coordinator.place_fip(hit.point);
						break;
					
					case "opponent":
						coordinator.opponent_selected(hit.transform);
						break;
				}
			}
		}
		
		
		
		// camera control
		float v = Input.GetAxis("Vertical") * Time.deltaTime * 300;
		// Axis value times frame time times 300; full tilt at 60 fps moves 5 per frame. Calls are
		// skipped when the value is zero.
		float h = Input.GetAxis("Horizontal") * Time.deltaTime * 300;
		float w = Input.GetAxis("Mouse ScrollWheel") * 80;
		
		if(v != 0 || h != 0) camCtr.move(v, h);
		if(w != 0) camCtr.zoom(w);

	}
	
	
	
	
	
	/*
		EVENTS SECTION
	*/
	
	public void OnPauseGame() { enabled = false; }
	void OnResumeGame() { enabled = true; }
	
	// end of events section
}
