/*
 * Records its start position, applies an impulse of 500 along local z after one second, then
 * prints time, z displacement and z velocity every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class rotor : MonoBehaviour
{
    Vector3 start;

    // Use this for initialization
    void Start()
    {
        start = transform.position;
        StartCoroutine(Late());
    }

    IEnumerator Late()
    {
        yield return new WaitForSeconds(1);
        GetComponent<Rigidbody>().AddForce(transform.rotation * new Vector3(0, 0, 500), ForceMode.Impulse);
    }

    void Update()
    {
        print(Time.time + " " + (transform.position.z - start.z) + " " + GetComponent<Rigidbody>().velocity.z);
    }
}
