/*
 * Turns a turret toward the target given by SetTarget and fires once it is aligned, reloaded and
 * within range. Update works on positions flattened to y 0. It rotates at full or half rate until
 * within 1.5 degrees, then snaps to the bearing and checks ranges and line of sight. fire clears
 * reloaded and asks the Vehicle to reload, while ammo with RapidFire above 1 adds shots through
 * keepFire. In network games the shot goes to the other peers as RPC_fire with the same aim point.
 */
using UnityEngine;
using System.Collections;
public class Turret : MonoBehaviour {
	int fireRadius;
	int noFireRadius;
	int rotationSpeed;
	int viewDistance;
	bool canFire;
	Transform target;
	bool rapidFire;
	/// <summary>
	/// Cleared here only by fire.
	/// </summary>
	public bool reloaded=true;
	Transform myTransform;
	Vehicle vehicle;
	float distance;
	Vector3 trPos;
	Vector3 myPos;
	bool onRapidFire;
	void Awake(){
		myTransform=transform;
		vehicle=myTransform.parent.GetComponent<Vehicle>();
	}
	void Start () {
		fireRadius=vehicle.Param.Ammunition.FireRadius;
		rotationSpeed=vehicle.Param.TurretRotationSpeed;
		viewDistance=vehicle.Param.viewDistance;
		noFireRadius=vehicle.Param.NoFireRadius;
	}
	void Update () {
		
		// This guard also keeps Update from using target before SetTarget sets it.
		if(!canFire){
			return;
		}
		myPos=myTransform.position.SetY(0);
		trPos=target.position.SetY(0);
		distance = Vector3.Distance(trPos,myPos);
		if (distance < viewDistance) {
			// Inside noFireRadius the turret aims only when targetMTR is set.
			if (distance>noFireRadius || vehicle.targetMTR) {
				float targetAngle=Quaternion.LookRotation(trPos - myPos).eulerAngles.y;
				// Raw difference of Euler angles, so heading 10 and bearing 5 give 5, which means
				// a full-rate turn.
				float angle=Mathf.Abs(myTransform.eulerAngles.y-targetAngle);
				if(angle>3){
					rotationSpeed=Vector3.Cross(myTransform.forward, trPos-myPos).y>=0?Mathf.Abs(rotationSpeed):Mathf.Abs(rotationSpeed)*-1;
					transform.Rotate (0,Time.deltaTime *rotationSpeed,0);
				}else if(angle>1.5){
					myTransform.Rotate (0,Time.deltaTime *rotationSpeed*0.5f,0);
				}else{
					myTransform.eulerAngles =new Vector3(0,targetAngle,0);
					if (reloaded) {
						// Against targetMTR the range limits get 3 units of slack and line of
						// sight is needed; a ground point is fired on unseen.
						if (distance < fireRadius || vehicle.targetMTR && distance-3<fireRadius) {
							if (fireLinecast() || !vehicle.targetMTR) {
								// A noFireRadius under 11 removes the minimum range.
								if (distance > noFireRadius  || vehicle.targetMTR && distance+3>noFireRadius || noFireRadius<11) {
									fire ();
									if(!Constractor.LocalGame){
										vehicle.NetView.RPC ("RPC_fire", uLink.RPCMode.Others, trPos);
									}
								}
							}
						}
					}
				}
			}
		}
	}
	
	public void SetTarget(Transform t){
		target=t;
		canFire=true;
	}
	public void UnsetTarget(){
		canFire=false;
	}
	
	void fire(){
		reloaded=false;
		vehicle.ammo.Fire(trPos);
		if( vehicle.ammo.Param.RapidFire>1){
			StartCoroutine(keepFire());
		}
		vehicle.startReloading();
	}
	[RPC]
	void RPC_fire(Vector3 targetPosition){
		trPos=targetPosition;
		fire();
	}
	IEnumerator keepFire(){
		onRapidFire=true;
		// RapidFire 3 adds two shots, each after RapidFireDelay hundredths of a second.
		for (int shoot=vehicle.ammo.Param.RapidFire; shoot>1; shoot--) {
			if(onRapidFire){
				yield return new WaitForSeconds(vehicle.ammo.Param.RapidFireDelay*0.01f);
				vehicle.ammo.Fire(trPos);
			}
		}
		onRapidFire=false;
	}
	bool fireLinecast(){
		// Arc fire skips the line-of-sight test.
		if(vehicle.Param.ArcFire)return true;
		RaycastHit hit;
		// The line runs 0.3 above the ground and counts as clear when it hits the target or one of
		// its children.
		if(Physics.Linecast(myPos.SetY(0.3f),trPos.SetY(0.3f),out hit)){
			return hit.transform.parent==target || hit.transform==target;
		}else{
			return true;
		}
	}
}
