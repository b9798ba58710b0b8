/*
 * Component whose Awake is empty, so it does nothing.
 */
using UnityEngine;

public class GameCenterInit : MonoBehaviour {

	void Awake(){
	}
}
