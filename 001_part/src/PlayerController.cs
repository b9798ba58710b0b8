/*
 * Runs a tap-driven jump. A press starts a sit, and after 0.5 s an aiming arrow swings on a sine
 * wave. A release launches the body with a force and torque after 0.15 s. While falling, holding
 * the press spins the body and enlarges the capsule collider, releasing damps the spin and shrinks
 * it, and half-turns are counted in updown and numOfQ. Once the body drops below y = 0,
 * GameController ends the level with the last pitch and rotationSpeed. Update reads human and its
 * components every frame, so Init or the inspector must supply them first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public GameObject human;
    public GameObject arrow;

    public Animator an;
    public HumanStats stats;

    public new CapsuleCollider collider;
    public float rotationSpeed;

    public bool isIdle;
    public bool isSit;
    public bool isFall;
    public bool toBomb;

    public float rotationDone;

    private bool mouseDown;

    public int updown;
    public int numOfQ;

    public float angularSpeed;

    // Use this for initialization
    void Start()
    {
        rotationSpeed = 0;
        isIdle = true;
        isSit = false;
        isFall = false;
        mouseDown = false;
    }

    /// <summary>
    /// A sit only starts from idle, and isSit is set later by LateSit. A release within that 0.5 s
    /// is ignored, and the character stays seated until the next release.
    /// </summary>
    public void TapDown()
    {
        if (!enabled)
            return;

        mouseDown = true;
        if (isIdle)
        {
            isIdle = false;
            StartCoroutine(LateSit());
            an.SetTrigger("sit");
        }
    }

    public void TapUp()
    {
        if (!enabled)
            return;

        mouseDown = false;
        if (isSit)
        {
            arrow.SetActive(false);
            isSit = false;
            StartCoroutine(LateJump());
            an.SetTrigger("jump");
        }
    }

    void Update()
    {
        if (isFall)
        {

            if (mouseDown)
            {
                // Holding lowers rotationSpeed by 3/s, which is a net 2/s after the +1/s below, so
                // the collider grows toward its maximum size in about 0.5 s.
                rotationSpeed -= Time.deltaTime * 3;
                angularSpeed += 20 * Time.deltaTime;
                // The torque axis is taken from the parent's rotation, so human must have a parent
                // transform.
                human.GetComponent<Rigidbody>().AddTorque(human.transform.parent.rotation *  new Vector3(15000 * Time.deltaTime, 0, 0));
            }
            else
            {
                
                rotationSpeed += Time.deltaTime * 3;
                angularSpeed *= 0.9f;

                var v = human.GetComponent<Rigidbody>().angularVelocity;
                // The spin around x decays by 10% each frame but never drops below 1 rad/s.
                v.x = Mathf.Max(1, human.GetComponent<Rigidbody>().angularVelocity.x * 0.9f);
                human.GetComponent<Rigidbody>().angularVelocity = v;
            }


            rotationSpeed += Time.deltaTime;
            // Clamping keeps rotationSpeed in 0..1. When released, the net rate is +4/s, so the
            // value goes from 0 to 1 in about 0.25 s.
            rotationSpeed = Mathf.Clamp01(rotationSpeed);


            // Maps 0..1 to an animator value of 0.5..1.
            an.SetFloat("value", rotationSpeed * 0.5f + 0.5f);

            var rot = human.transform.localRotation;
            Vector3 v3 = rot.eulerAngles;
            // eulerAngles reports pitch past 90° as x = 180 - pitch with y at 180. This step
            // recovers the continuous angle. For example, a pitch of 120 reads as x = 60, and 180
            // - 60 gives back 120.
            if (v3.y > 0)
            {
                v3.x = 180 - v3.x;
                if (v3.x < 0)
                    v3.x = v3.x + 360;
            }

            var pos = human.transform.position;
            if (pos.y < 0)
            {
                GameController.Instance.EndLevel(rot.eulerAngles.x, rotationSpeed);
                isFall = false;
            }

            // A half-turn is counted when pitch lies within 20° past updown*180 (mod 360). Raising
            // updown moves the target on, so each half-turn counts once. The first target is 180°.
            if (Mathf.Abs((v3.x + updown * 180) % 360) < 20)
            {
                numOfQ++;
                updown++;
            }

            // For example, rotationSpeed 0.25 places the radius and height 75% of the way from
            // their minimum to their maximum.
            collider.radius = stats.minRadius + (stats.maxRadius - stats.minRadius) * (1 - rotationSpeed);
            collider.height = stats.minHeight + (stats.maxHeight  - stats.minHeight) * (1 - rotationSpeed);

        }
        else if(isSit)
        {
            rotationSpeed += Time.deltaTime * 2;
            // rotationSpeed grows 2/s here, so the arrow swings between 0° and 50° and the
            // animator value between 0 and 1, with a period of about π s.
            arrow.transform.localRotation = Quaternion.Euler(new Vector3( Mathf.Sin(rotationSpeed) * 25 + 25, 0, 0));
            an.SetFloat("value", Mathf.Sin(rotationSpeed) * 0.5f + 0.5f);
        }

        rotationDone = GetRotationDone();

        Debug.DrawLine(human.transform.position, human.transform.position + human.GetComponent<Rigidbody>().velocity);
    }


    IEnumerator LateSit()
    {
        yield return new WaitForSeconds(0.5f);
        isSit = true;
        // The arrow angle is set before it is shown, so it never appears at a stale angle.
        arrow.transform.localRotation = Quaternion.Euler(new Vector3(Mathf.Sin(rotationSpeed) * 25 + 25, 0, 0));
        arrow.SetActive(true);
        GameController.Instance.tutor.RecieveEvent("release");
    }

    IEnumerator LateJump()
    {
        
        yield return new WaitForSeconds(0.15f);
        isFall = true;
        // The launch pitch is 10° below the arrow's angle, ranging from -10° to 40°.
        human.transform.localRotation = Quaternion.Euler(Mathf.Sin(rotationSpeed) * 25 + 15, 0, 0);
        // Resetting updown to 1 makes both the half-turn counter and GetRotationDone start from
        // the 180° target.
        updown = 1;
        numOfQ = 0;
        Vector3 force = new Vector3(0, 15000, 10000);
        // Rotating the force into the body's orientation makes the launch direction follow the
        // aimed pitch.
        force = human.transform.rotation * force;
        human.GetComponent<Rigidbody>().AddForce(force);

        force = new Vector3(1500, 0, 0);
        force = human.transform.rotation * force;
        human.GetComponent<Rigidbody>().AddTorque(force);
        GameController.Instance.tutor.RecieveEvent("collectCoins");
    }

    public void Init(GameObject go)
    {
        // Init expects child 0 to hold the Animator and child 1 to be the arrow.
        an = go.transform.GetChild(0).GetComponent<Animator>();
        human = go;
        stats = human.GetComponent<HumanStats>();
        collider = human.GetComponent<CapsuleCollider>();

        arrow = go.transform.GetChild(1).gameObject;
        arrow.SetActive(false);
    }

    /// <summary>
    /// Adds updown*180 to the local pitch, with separate formulas for the flipped euler form (y not
    /// 0). For example, updown 1, y 0, x 30 gives 210, while x 60 with y 180 gives 300.
    /// </summary>
    public float GetRotationDone()
    {
        float res = 0;
        if (human.transform.localRotation.eulerAngles.y != 0)
        {
            if(human.transform.localRotation.eulerAngles.x > 180)
            {
                res = updown * 180 + 360 - human.transform.localRotation.eulerAngles.x;
            }
            else
            {
                res = updown * 180 + 180 - human.transform.localRotation.eulerAngles.x;
            }
        }
        else
        {
            if (human.transform.localRotation.eulerAngles.y == 0)
            {
                if (human.transform.localRotation.eulerAngles.x < 180)
                {
                    res = updown * 180 + human.transform.localRotation.eulerAngles.x;
                }
                else
                {
                    res = updown * 180 - 180 + human.transform.localRotation.eulerAngles.x;
                }
            }
        }

        return res;
    }
}
