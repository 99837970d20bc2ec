/*
 * Steers and pushes a vehicle's rigidbody toward a destination on each physics step once
 * setDestination turns move on. Forward force scales with how closely the heading matches the
 * bearing to the target. Reaching within 2 units reports arrival to the parent Vehicle. Two
 * coroutines also report arrival when the platform lingers near the target, or when forward rays
 * keep hitting layer 10, which counts as stuck. Start runs those coroutines only if SetSpeed
 * stored a positive speed, and bullet hits pass damage on to the Vehicle.
 */
using GO;
using GO.Battle;
using System.Collections;
using UnityEngine;
public class Platform:MonoBehaviour,IDamageable{
	public enum movement{
		normal_car,
		normal_tank
	};
	public movement movementType;
	Vehicle vehicle;
	Transform myTransform;
	Rigidbody myRigidbody;
	AnimTextureUV uvAnim;
	public ParticleEmitter smoke;
	float moveHovering;
	bool reverseHovering;
	float moveHoveringAt;
	[System.NonSerialized]public bool move;
	float rotAngleY;
	float dynSpeed;
	float speed;
	float rotateSpeed;
	[System.NonSerialized]public Vector3 destination;
	[System.NonSerialized]public Vector2 destination2D;
	/// <summary>
	/// Read from Settings once, when the component is created.
	/// </summary>
	bool enableSmoke=Settings.vehicleSmoke;
	void Awake(){
		myTransform=transform;
		myRigidbody=rigidbody;
		uvAnim=GetComponent<AnimTextureUV>();
		vehicle=transform.parent.GetComponent<Vehicle>();
		if(enableSmoke){
			// With smoke off the child is destroyed and smoke stays null, so every smoke access is
			// guarded by enableSmoke.
			smoke = myTransform.Find("smoke").GetComponent<ParticleEmitter>();
		}else{
			Destroy(myTransform.Find("smoke").gameObject);
		}
		// Cars push at full strength and reverse when badly aligned; tanks push only above 0.65
		// alignment, at 0.65 strength.
		switch(movementType.ToString()){
		case "normal_car":
			reverseHovering=true;
			moveHovering=1;
			moveHoveringAt=0;
			break;
		case "normal_tank":
			reverseHovering=false;
			moveHovering=0.65f;
			moveHoveringAt=0.65f;
			break;
		default:
			reverseHovering=false;
			moveHovering=1;
			moveHoveringAt=0;
			break;
		}
	}
	void Start () {
		SetSpeed(vehicle.Param.Speed);
		if(speed>0){
			StartCoroutine(soonArrived());
			StartCoroutine(collisionDetection());
		}
	}
	void FixedUpdate(){
		if(move){
			if(Vector2.Distance(destination2D,new Vector2(myTransform.position.x,myTransform.position.z))<2){
				vehicle.platformArrived();
			}else{
				rotAngleY = Quaternion.LookRotation (destination - myTransform.position).eulerAngles.y;
				// Alignment near 1 when headings match, e.g. bearing 90 and heading 80 give
				// |10-360|/360 ≈ 0.972.
				dynSpeed=Mathf.Abs(Mathf.Abs(rotAngleY-myTransform.eulerAngles.y)-360)/360;
				// Below 0.99, roughly 3.6 degrees off, the platform turns at full rate.
				if(dynSpeed<0.99){
					// A positive y of this cross product means the destination lies to the right,
					// so the turn is clockwise.
					if (Vector3.Cross (myTransform.forward, destination - myTransform.position).y >= 0) {
						rotateSpeed=Mathf.Abs(rotateSpeed);
					} else {
						rotateSpeed=Mathf.Abs(rotateSpeed)*-1;
					}
					// A car under 0.68 alignment gets a negative factor and backs up while it
					// turns.
					if(reverseHovering && dynSpeed<0.68f){
						dynSpeed *=-1;
					}
					myRigidbody.MoveRotation(myRigidbody.rotation * Quaternion.AngleAxis(Time.deltaTime*rotateSpeed, Vector3.up));
					if(moveHovering>0){
						if(reverseHovering || dynSpeed>moveHoveringAt){
							myRigidbody.AddRelativeForce(Vector3.forward*speed*dynSpeed*moveHovering,ForceMode.Acceleration);
						}
					}
					// The track texture animates at 20% of speed while turning and at 27% when
					// heading straight.
					uvAnim.runAnimation((int)(speed*0.20));
				}else{
					// Between 0.99 and 0.9945, about 2 degrees off, it turns at half rate; above
					// that the heading snaps exactly.
					if(dynSpeed<0.9945){
						myRigidbody.MoveRotation(myRigidbody.rotation * Quaternion.AngleAxis(Time.deltaTime*rotateSpeed*0.5f, Vector3.up));
					}else{
						myRigidbody.rotation=Quaternion.AngleAxis(rotAngleY, Vector3.up);
					}
					myRigidbody.AddRelativeForce(Vector3.forward*speed,ForceMode.Acceleration);
					uvAnim.runAnimation((int)(speed*0.27));
				}
			}
		}
	}
	IEnumerator soonArrived(){
		while(true){
			// Polling period is (35+0.1·speed)/speed, so 3.6 seconds at speed 10.
			yield return new WaitForSeconds((35+speed*0.1f)/speed);
			if(move){
				if(Vector2.Distance(destination2D,new Vector2(myTransform.position.x,myTransform.position.z))<8){
					// Snapshot, so a new destination set during the wait cancels this arrival
					// check.
					Vector2 chkDestination=destination2D;
					yield return new WaitForSeconds((25+speed)/speed);
					if(chkDestination == destination2D){
						if(move){
							if(Vector2.Distance(destination2D,new Vector2(myTransform.position.x,myTransform.position.z))<5){
								vehicle.platformArrived();
							}
						}
					}
				}
			}
		}
	}
	IEnumerator collisionDetection(){
		while(true){
			yield return new WaitForSeconds((55+speed*0.1f)/speed);
			// Both rays, angled slightly left and right of forward and 12 long, must hit layer 10,
			// and must still hit after a second wait.
			if(move && Physics.Raycast(myTransform.position,myTransform.TransformDirection(0.25f,0.05f,1),12,1<<10) && Physics.Raycast(myTransform.position,myTransform.TransformDirection(-0.25f,0.05f,1),12,1<<10)){
				yield return new WaitForSeconds((100+speed*0.1f)/speed);
				if(Physics.Raycast(myTransform.position,myTransform.TransformDirection(0.25f,0.05f,1),12,1<<10) && Physics.Raycast(myTransform.position,myTransform.TransformDirection(-0.25f,0.05f,1),12,1<<10)){
					if(move){
						vehicle.platformArrived();//stuck
					}
				}
			}
		}
	}
	/// <summary>
	/// A non-positive value only stops movement and keeps the old speed, which is 0 at first, so
	/// Start then skips the coroutines.
	/// </summary>
	public void SetSpeed(int setSpeed){
		if(setSpeed>0){
			speed=setSpeed;
			rotateSpeed=speed/1.5f;
			if(enableSmoke){
				// At speed 90 the emitter puts out between 1 and 2.
				smoke.minEmission=speed/90;
				smoke.maxEmission=speed/45;
			}
		}else{
			move=false;
		}
	}
	/// <summary>
	/// The destination is stored even at zero speed, but move only turns on with a positive speed.
	/// </summary>
	public void setDestination(Vector3 setDestination){
		destination=setDestination;
		destination2D=new Vector2(destination.x,destination.z);
		if(speed>0){
			move=true;
			if(enableSmoke){
				smoke.emit=true;
			}
		}
	}
	public void fullStop(){
		if(enableSmoke){
			smoke.emit=false;
		}
		move=false;
	}
	public void OnHitByBullet(BulletHit b) {
		vehicle.GetDamage(b.Pow);
	}
}
