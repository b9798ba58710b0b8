/*
 * Inspector data for one jump spot: camera, player and bot positions, coin markers, buoys with
 * their z limits, and the bot's count range.
 */
using UnityEngine;
using UnityEngine.UI;

public class JumpPlace : MonoBehaviour
{
    public GameObject camera;
    public Transform playerPosition;
    public Transform botPosition;
    public GameObject coins;
    public GameObject buoyMin;
    public GameObject buoyMax;
    public float bMiddle;
    public float bMin;
    public float bMax;
    public int udMin;
    public int udMax;
}
