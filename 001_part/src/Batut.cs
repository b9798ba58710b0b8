/*
 * Bounces rigidbodies: entering the trigger stores a reshaped copy of their velocity, and the
 * collision that follows adds it back as an impulse.
 */
using UnityEngine;

public class Batut : MonoBehaviour {
	Vector3 v;

	void OnTriggerEnter(Collider coll){
		if (coll.gameObject.GetComponent<Rigidbody> ()) {
			v = coll.GetComponent<Rigidbody>().velocity;
			// Example: a velocity of (0,-10,5) is stored as (0,5,5.27).
			v.y = v.y*-0.5f;
			v.z = v.z*(1.05f);
			v.z = v.z + 0.02f;
			print (v);
		}
	}
	void OnCollisionEnter(Collision coll){
		if (coll.collider.GetComponent<Rigidbody> ()) {
			coll.collider.GetComponent<Rigidbody> ().AddForce (v * coll.collider.GetComponent<Rigidbody> ().mass, ForceMode.Impulse);
		}
		if (coll.gameObject.GetComponent<BotController> ()) {
			coll.gameObject.GetComponent<BotController> ().ReCalc ();
		}
	}
}
