/*
 * Steers a vehicle toward the nearest visible live entry in Coordinator.vehicle and aims its
 * turret there. Awake caches the Platform and Turret children. drive is started on resume and
 * loops while the vehicle is alive: it searches every 3 seconds until findEnemy sets the enemy
 * field, then takes up to five steps, closing to 30 units or holding still. Pausing stops the
 * coroutine and halts the platform and turret. When the vehicle dies, the component disables
 * itself.
 */
using UnityEngine;
using System.Collections;

public class AI_DumpAttacker : MonoBehaviour
{
	public AmmoPrefab ammunition;
	
	private Vehicle vehicle;
	private Platform platform;
	private Turret turret;
	
	private Transform myTransform;
	private Transform enemy;
	
	
	private void Awake()
	{
		myTransform = transform;
		vehicle = GetComponent<Vehicle>();
		platform = transform.Find("Platform").GetComponent<Platform>();
		turret = transform.Find("Turret").GetComponent<Turret>();
	}

	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	
	private IEnumerator drive()
	{
		while(vehicle.alive)
		{
			while(vehicle.alive && !findEnemy())
			{
				turret.UnsetTarget();
				platform.fullStop();
				yield return new WaitForSeconds(3);
			}
			if(!vehicle.alive) break;
			turret.SetTarget(enemy);
			// Re-runs the search after at most five steps so a closer target can take over; a
			// target whose tag is no longer "vehicle" ends the steps early.
			for(int i=0; i<5; i++)
			{
				if(!vehicle.alive) break;
				if(enemy.tag == "vehicle")
				{
					if(Vector3.Distance(enemy.position, myTransform.position) > 30)
					{
						platform.setDestination(enemy.position);
						yield return new WaitForSeconds(1);
					} else
					{
						platform.fullStop();
						yield return new WaitForSeconds(2);
					}
				} else{
					turret.UnsetTarget();
					platform.fullStop();
					yield return new WaitForSeconds(0.1f);
					break;
				}
			}
		}
		enabled = false;
	}
	
	
	private bool findEnemy()
	{
		Vector3 pos = myTransform.position;
		// r starts at 1000, so anything farther is never picked; t of 100 means no pick. Example:
		// visible vehicles at 40 and 60 units leave r at 40 and pick the first.
		float r = 1000, dist;
		int t = 100;
		for(int i=0; i<Coordinator.vehicle.Length; i++)
		{
			if(Coordinator.vehicle[i].alive)
			{
				dist = Vector3.Distance(Coordinator.vehicle[i].transform.position, pos);
				if(enemyLinecast(Coordinator.vehicle[i].transform) && dist < r)
				{
					r = dist;
					t = i;
				}
			}
		}
		
		if(t == 100)
		{
			enemy = null;
			return false;
		}
		enemy = Coordinator.vehicle[t].transform;
		return true;
	}
	
	
	
	
	
	// EVENTS //
	
	private void OnPauseGame()
	{
		enabled = false;
		StopAllCoroutines();
		turret.UnsetTarget();
		platform.fullStop();
	}
	
	private void OnResumeGame()
	{
		enabled = true;
		StartCoroutine(drive());
	}
	
	
	
	
	
	
	
	private bool enemyLinecast(Transform target)
	{
		RaycastHit hit;
		int lm = (1 << 8);
		// Only layer 8 can block. If the first blocker belongs to the target, or nothing on that
		// layer lies between, the target counts as visible.
		if(Physics.Linecast(myTransform.position, target.position, out hit, lm))
		{
			return hit.transform.parent == target;
		}
		return true;
	}
}
