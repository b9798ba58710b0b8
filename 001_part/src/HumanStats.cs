/*
 * Per-character radius and height limits, set in the inspector.
 */
using UnityEngine;

public class HumanStats : MonoBehaviour {
    public float maxRadius;
    public float minRadius;
    public float maxHeight;
    public float minHeight;
}
