/*
 * Damps sudden velocity changes on a Rigidbody. A coroutine started in OnEnable reads the
 * velocity, waits one physics step and compares that reading with the velocity stored the round
 * before. If they differ by more than RangeLimitChange, the velocity is set to the old one scaled
 * by downChange, or by downChange squared when the jump is at least twice the limit. It then
 * stores the result and waits another step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class kostilBody : MonoBehaviour {
    
    public Rigidbody SelfRigidbody;


    public Vector3 curentVelosVector3 = Vector3.zero;
    public Vector3 oldVelosVector3 = Vector3.zero;
    public float RangeLimitChange=0.5f;
    public float downChange = 0.9f;

    private void OnEnable()
    {
        StartCoroutine(updte());
    }
    IEnumerator updte()
    {
        while (true)
        {
            curentVelosVector3 = SelfRigidbody.velocity;

            yield return new WaitForFixedUpdate();

            float distansDelta = Vector3.Distance(oldVelosVector3, curentVelosVector3);
            if (distansDelta > RangeLimitChange)
            {
                // With the defaults, a change of 0.7 sets the old velocity times 0.9, and a change
                // of 1.2 sets it times 0.81.
                if (distansDelta < RangeLimitChange * 2)
                {
                   SelfRigidbody.velocity=new Vector3(oldVelosVector3.x*downChange, oldVelosVector3.y * downChange, oldVelosVector3.z * downChange);
                }
                else
                {
                    SelfRigidbody.velocity = new Vector3(oldVelosVector3.x * downChange*downChange, oldVelosVector3.y * downChange* downChange, oldVelosVector3.z * downChange* downChange);
                }
            }

            oldVelosVector3 = SelfRigidbody.velocity;

            yield return new WaitForFixedUpdate();
        }
    }
}
