/*
 * Holds only a public, serialized array of game objects, with no logic.
 */
using UnityEngine;

public class CoinList : MonoBehaviour {
	public GameObject[] list;
}
