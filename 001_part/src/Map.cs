/*
 * Holds a level's jump places, which SetupLevel cycles through by win streak.
 */
using UnityEngine;

public class Map : MonoBehaviour {

    public JumpPlace[] places;
}
