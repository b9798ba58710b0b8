/*
 * Moves a particle effect to a point, stops emission after 0.5 s, then destroys the object 3 s
 * later so the existing particles can fade.
 */
using UnityEngine;
using System.Collections;

public class Splash : MonoBehaviour
{
    void Start()
    {
    }

    public void SplashAt(Vector3 v)
    {
        transform.position = v;
        StartCoroutine(StopSplash());
    }

    IEnumerator StopSplash()
    {
        yield return new WaitForSeconds(0.5f);
        var part = GetComponent<ParticleSystem>().emission;
        part.enabled = false;
        yield return new WaitForSeconds(3);
        Destroy(gameObject);
    }
}
