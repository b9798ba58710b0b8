/*
 * Drives a bot's dive. Jump schedules a sit one second later, then a jump one to one and a half
 * seconds after that, which pushes the human body, aims it at the middle of the buoys and starts
 * the fall. While falling, Update holds the human's forward speed and spins this body toward the
 * requested half turns, which GetRotationDone tracks through updown and numOfQ, then reports the
 * result once on entering water. Batut calls ReCalc on collision to re-aim in mid-air.
 */
using UnityEngine;
using System.Collections;

public class BotController : MonoBehaviour {
	public GameObject human;
	public Animator an;
	public JumpPlace currentJumpPlace;

	public bool isIdle;
	public bool isSit;
	public bool isFall;
	public bool toBomb;
	public bool isUnderWater;
	public int needRotation;
	public float rotationDone;

	public int updown;
	public int numOfQ;
	public Vector3 startPosition;
	bool isPortLevel;
	float startTime;
	float fallTime;
	float movementSpeed;
	// Use this for initialization
	void Start () {
		isIdle = false;
		isSit = false;
		isFall = false;
		toBomb = false;
		isUnderWater = false;
		// Hides the child at index 1, so the object needs at least two children.
		GameObject g = transform.GetChild (1).gameObject;
		g.SetActive (false);
	}
	
	/// <summary>
	/// The parameter hides the updown field, which LateSit resets to 1; for example, updown 1 gives
	/// needRotation 360 and 2 gives 540.
	/// </summary>
	public void Jump(int updown){
		print ("needJump " + updown);
		needRotation = 180 + 180 * updown;
		StartCoroutine (LateSit ());
	}
	// Update is called once per frame
	void Update () {
		if (isFall) {
			rotationDone = GetRotationDone ();
			// GetRotationDone can advance updown and numOfQ on each call, and it is called twice
			// here.
			float persentRotationDone = GetRotationDone () / needRotation;
			float timeFall = Time.time - startTime;
			// (needRotation - 180) / 180 is integer division, so 360 gives 1; from a start height
			// of 12 that is 12/4*0.35 + 1.75 = 2.8 and rotateAnim 0.55, and the port level halves
			// the spin to 1.4.
			float speedRollForwardBack = startPosition.y / 4.0f * 0.35f + (needRotation - 180) / 180 * 1.75f;
			float rotateAnim = 0.45f + (needRotation - 180) / 180 * 0.1f;
			if (isPortLevel)
				speedRollForwardBack *= 0.5f;
			Vector3 velo = human.GetComponent<Rigidbody> ().velocity;
			// Only z is overwritten each frame, so gravity still drives y.
			velo.z = movementSpeed;
			human.GetComponent<Rigidbody> ().velocity = velo;
			// The flag makes the splash and BotDone fire only once per fall.
			if (transform.position.y < 0.0f && !isUnderWater) {
				isUnderWater = true;
				Vector3 ps = transform.position;
				ps.y = 0.0f;
				GameController.Instance.CreateSplash (ps);
				GameController.Instance.BotDone (Mathf.FloorToInt((needRotation - 180) / 180));
			}
			if (transform.position.y < -15.0f) {
				isFall = false;
			}
			// Until rotateAnim of the turn is done, spin at full rate about the human's local x
			// axis, with the animator value easing from 1 to 0.5 over 0.4 s and then 0.
			if (persentRotationDone < rotateAnim) {
				GetComponent<Rigidbody> ().angularVelocity = human.transform.rotation * new Vector3 (speedRollForwardBack, 0.0f, 0.0f);
				if (timeFall < 0.4f) {
					an.SetFloat("value", -timeFall/0.4f*0.5f + 1.0f);
				} else an.SetFloat("value", 0.0f);
			} else {
				// tr runs from 0 to 1 over the rest of the turn and the spin brakes as 1 - tr
				// cubed, so tr 0.5 keeps 0.875 of it.
				float tr = (persentRotationDone - rotateAnim) / (1.0f - rotateAnim);
				float brake = (1.0f - tr*tr*tr);
				GetComponent<Rigidbody> ().angularVelocity = human.transform.rotation * new Vector3 (brake*speedRollForwardBack, 0.0f, 0.0f);
				an.SetFloat("value", tr);
			}
		}
		}

	IEnumerator LateSit(){
		yield return new WaitForSeconds(1.0f);
		updown = 1;
		numOfQ = 0;
		isSit = true;
		an.SetTrigger("sit");
		StartCoroutine (LateJump ());
	}
	IEnumerator LateJump(){
		yield return new WaitForSeconds(Random.Range(1.0f, 1.5f));
		isSit = false;
		isFall = true;
		an.SetTrigger("jump");
		Vector3 v = new Vector3 (0.0f, 15000f, 10000.0f);
		v = transform.rotation * v;
		human.GetComponent<Rigidbody> ().AddForce (v, ForceMode.Force);
		startTime = Time.time;
		startPosition = transform.position;
		float buoyMiddlePosition = 0.0f;
		if (GameController.Instance.currentMapIdent == 5) {
			GameObject batut = GameObject.Find ("Batut");
			Vector3 batutPos = batut.transform.position;
			buoyMiddlePosition = batutPos.z;
			isPortLevel = true;
		}
		else
			buoyMiddlePosition = (currentJumpPlace.buoyMin.transform.position.z + currentJumpPlace.buoyMax.transform.position.z)*0.5f;
		// height 12
		fallTime = 2.2f + (transform.position.y - 12) * 0.1f * 0.5f;
		// fallTime grows by 0.05 s per unit above 12, so y 20 gives 2.6 s, and covering 13 units
		// of z then needs a speed of 5.
		movementSpeed = Mathf.Abs(startPosition.z - buoyMiddlePosition) / fallTime;
	}

	public float GetRotationDone(){
		Vector3 r;
		r = transform.localRotation.eulerAngles;
		// A nonzero y Euler angle means the pitch is reported past vertical, so x is mirrored as
		// 180 - x and wrapped into 0 to 360.
		if (Mathf.Abs(r.y) > 0.5f) {
			r.x = 180.0f - r.x;
			if (r.x < 0.0f)
				r.x += 360.0f;
		}

		// Within 20 degrees past the next half-turn mark, one more half turn is counted; for
		// example, updown 1 and x 185 give 5, so updown becomes 2.
		if (Mathf.Abs ((r.x + updown * 180) % 360) < 20) {
			numOfQ++;
			updown++;
		}
		float ret = 0;
		if (Mathf.Abs(transform.localRotation.eulerAngles.y) > 0.5f){
			if (transform.localRotation.eulerAngles.x > 180)
				ret = updown*180 + 360-transform.localRotation.eulerAngles.x;
			else
				ret = updown*180 + 180-transform.localRotation.eulerAngles.x;
		} else 	
			if (transform.localRotation.eulerAngles.x < 180) 
				ret = updown * 180 + transform.localRotation.eulerAngles.x;
			else
				ret = updown * 180 - 180 + transform.localRotation.eulerAngles.x;
		return ret;
	}

	public void ReCalc(){
		// Re-aims from the current position, so the remaining z distance and the new fallTime set
		// the speed.
		float buoyMiddlePosition = (currentJumpPlace.buoyMin.transform.position.z + currentJumpPlace.buoyMax.transform.position.z)*0.5f;
		fallTime = 2.2f + (transform.position.y - 12) * 0.1f * 0.5f;
		movementSpeed = Mathf.Abs(transform.position.z - buoyMiddlePosition) / fallTime;
	}
}
