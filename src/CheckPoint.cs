/*
 * Passes this checkpoint to GameMaster.NextCheckPoint when an object tagged Player enters its
 * trigger.
 */
using Assets.Source.Masters;
using UnityEngine;

public class CheckPoint : MonoBehaviour
{
    public int ind;

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            GameMaster.instance.NextCheckPoint(this);
        }
    }
}
