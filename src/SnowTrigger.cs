/*
 * Sets GameMaster.inSnow while a collider tagged Player is inside this trigger and clears it when
 * the collider leaves.
 */
using Assets.Source.Masters;
using UnityEngine;

public class SnowTrigger : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            GameMaster.instance.inSnow = true;
        }
    }

    /// <summary>
    /// Setting the flag on every stay restores it when the player leaves one of two overlapping
    /// snow triggers while still inside the other.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        if (other.tag == "Player")
        {
            GameMaster.instance.inSnow = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            GameMaster.instance.inSnow = false;
        }
    }
}
