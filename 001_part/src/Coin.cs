/*
 * On any trigger entry, plays the coin sound, adds one money and destroys itself.
 */
using UnityEngine;

public class Coin : MonoBehaviour {

	void OnTriggerEnter(Collider coll){
		GameObject.Find ("CoinSound").GetComponent<AudioSource> ().Play ();
		GameController.Instance.AddMoney (1);
		Destroy (this.gameObject);
	}

}
