/*
 * When an object tagged Cargo leaves this trigger, reports the cargo as lost to GameMaster, but
 * only in career mode and only while loadLogs is false.
 */
using UnityEngine;
using Assets.Source.Masters;
using Assets.Source.DataControl.GameData;

public class CargoCollider : MonoBehaviour
{
    private void OnTriggerExit(Collider other)
    {
        if(other.tag == "Cargo")
        {
            if (GameMaster.instance.loadLogs) { }
            else
            {
                if (DataContainer.instance.gameMode == DataContainer.GameModes.CAREER)
                {
                    GameMaster.instance.CargoLost();
                }
            }
        }
    }
}
