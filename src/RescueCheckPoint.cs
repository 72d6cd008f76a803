/*
 * Whenever a collider tagged Player enters this trigger, stores the player's current pose as the
 * rescue point in RescueMaster.
 */
using UnityEngine;
using Assets.Source.Masters;

public class RescueCheckPoint : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            RescueMaster.instance.AddPlayerPosintion();
        }
    }
}
