/*
 * Makes the attached lens flare pulse by driving its brightness along a sine wave between
 * startRange and endRange every frame, rising first, or falling first when startFirst is false.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Flare : MonoBehaviour
{
    public float startRange;
    public float endRange;
    public int speed;
    public bool startFirst;

    public Flare()
    {
        startRange = 10;
        endRange = 50;
        speed = 20;
        startFirst = true;
    }

    public virtual void Update()
    {
        // With the defaults of 10 and 50, amplitude is 20 and center is 30, so brightness swings
        // from 10 to 50.
        float amplitude = (endRange - startRange) / 2;
        float center = amplitude + startRange;
        if (startFirst)
            ((LensFlare)(this.gameObject.GetComponent(typeof(LensFlare)))).brightness = center + Mathf.Sin(Time.time * speed) * amplitude;
        else 
            if (!startFirst)
            ((LensFlare)(this.gameObject.GetComponent(typeof(LensFlare)))).brightness = center + Mathf.Sin(Time.time * speed) * -amplitude;
    }
}
