/*
 * Positions the main camera for the local player and lets input code zoom and pan it within fixed
 * limits. Awake sets the zoom range and calls setCameraForPlayer, which uses Constractor.PlayerNum
 * to pick a start position, a yaw and the name of the camera-down animation. When the game is
 * paused, the field of view is reset, that animation plays backwards and the component disables
 * itself. When the game resumes, the animation plays forward and the component is enabled again.
 */
using UnityEngine;
using GO;

public class CameraControl : MonoBehaviour {
	public float player1_CamRotation;
	public float player1_CamPosition;
	public float player2_CamRotation;
	public float player2_CamPosition;

	private float minZoom;
	private float maxZoom;
	private float maxVPan = 100f;
	private float maxHPan = 100f;
	private int defaultFOV = 65;
	private Transform myTransform;
	private Camera cam;
	private string animationDown;

	private void Awake() {
		cam = Camera.main;
		myTransform = transform;
		minZoom = 60;
		maxZoom = 80;

		maxVPan = 130;

		setCameraForPlayer();
	}

	public void zoom(float zoom) {
		// The zoom amount is subtracted, so a positive value narrows the view; for example, a
		// field of view of 70 zoomed by 15 gives 55, which is clamped up to minZoom 60.
		cam.fieldOfView = Mathf.Clamp(cam.fieldOfView - zoom, minZoom, maxZoom);
	}

	public void move(float vPan, float hPan) {
		// Pan input is scaled by the z component of the camera's up axis (and of the right axis on
		// the next line), and the result is clamped to ±maxVPan and ±maxHPan.
		vPan = Mathf.Clamp((myTransform.position.z + vPan * myTransform.up.z), -maxVPan, maxVPan);
		hPan = Mathf.Clamp((myTransform.position.x + hPan * myTransform.right.x), -maxHPan, maxHPan);
		// Height is always reset to 190 here, whatever height setCameraForPlayer used.
		myTransform.position = new Vector3(hPan, 190, vPan);
	}

	private void OnEnable() {
	}

	private void OnDisable() {
	}
	
	// stop controls and put camera down
	private void OnPauseGame() {
		if (enabled) {
			cam.fieldOfView = defaultFOV;
			// A negative speed with the time set to the clip length plays the down clip in
			// reverse, starting from its end.
			animation[animationDown].speed = -0.5f;
			animation[animationDown].time = animation[animationDown].length;
			animation.Play(animationDown);
		}

		enabled = false;
	}
	
	// enable controls and lift camera up
	private void OnResumeGame() {
		cam.fieldOfView = defaultFOV;
		
		animation[animationDown].speed = 0.35f;
		animation.Play(animationDown);
		enabled = true;
	}

	private void setCameraForPlayer() {
		// For any PlayerNum other than 1 or 2, no case matches and the transform stays as it was
		// placed in the scene.
		if (Constractor.PlayerNum > 2) {
			Debug.LogError(":: player number is bigger then maximum allowed");
			return;
		}
		
		switch(Constractor.PlayerNum) {
		case 1:
			animationDown = "camera_down-p1";
			myTransform.position = new Vector3(0f, 270f, player1_CamPosition);
			myTransform.rotation = Quaternion.Euler(87f, player1_CamRotation, 0f);
			break;
		case 2:
			animationDown = "camera_down-p2";
			myTransform.position = new Vector3(0f, 270f, player2_CamPosition);
			myTransform.rotation = Quaternion.Euler(87f, player2_CamRotation, 0f);
			break;
		}
	}
}
