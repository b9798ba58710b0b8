/*
 * Applies one spring strength to every listed SpringJoint at once.
 */
using UnityEngine;

public class PoseController : MonoBehaviour
{

    public SpringJoint[] joints;

    public void Joint(int value)
    {
        for (int i = 0; i < joints.Length; i++)
        {
            joints[i].spring = value;
        }
    }
}
