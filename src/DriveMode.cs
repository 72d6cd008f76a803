/*
 * On enable, hands the player car back to physics, but only if its GameObject is active.
 */
using Assets.Source.Masters;
using UnityEngine;

public class DriveMode : MonoBehaviour
{
    private void OnEnable()
    {
        if (GameMaster.instance.playerCarGO.activeSelf)
            GameMaster.instance.playerCarGO.GetComponent<Rigidbody>().isKinematic = false;
    }
}
