/*
 * On enable, makes the player car's Rigidbody kinematic so physics stops moving it.
 */
using Assets.Source.Masters;
using UnityEngine;

public class CraneMode : MonoBehaviour
{
    private void OnEnable()
    {
        GameMaster.instance.playerCarGO.GetComponent<Rigidbody>().isKinematic = true;
    }
}
