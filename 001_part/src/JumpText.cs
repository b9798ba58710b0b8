/*
 * Result text that rises 0.5 units per second from its spawn point. After three seconds it
 * destroys itself and clears the controller's reference to it.
 */
using UnityEngine;
using UnityEngine.UI;

public class JumpText : MonoBehaviour
{
    float t;
    Vector3 v;

    void Start()
    {
        t = 0;
        v = transform.position;
    }

    void Update()
    {
        t += Time.deltaTime;
        Vector3 a = v;
        a.y = v.y + t * 0.5f;
        transform.position = a;
        if(t > 3.0f)
        {
            GameController.Instance.jumpText = null;
            Destroy(gameObject);
        }
    }
}
