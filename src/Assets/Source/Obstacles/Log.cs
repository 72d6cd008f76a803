using Assets.Source.DataControl.GameData;
using Assets.Source.Masters;
using UnityEngine;

namespace Assets.Source.Obstacles
{
    /// <summary>
    /// A log to load: its start pose is kept for the rescue, and in a career level that loads logs
    /// it counts while it lies in the truck bed.
    /// </summary>
    public class Log : MonoBehaviour
    {
        void Start()
        {
            RescueMaster.instance.AddLog(transform.position, transform.rotation, gameObject);
        }

        private void OnTriggerEnter(Collider other)
        {
            if (InTruckBed(other))
                GameMaster.instance.AddLog();
        }

        private void OnTriggerExit(Collider other)
        {
            if (InTruckBed(other))
                GameMaster.instance.RemoveLog();
        }

        bool InTruckBed(Collider other)
        {
            return other.GetComponent<CargoCollider>() && GameMaster.instance.loadLogs &&
                DataContainer.instance.gameMode == DataContainer.GameModes.CAREER;
        }
    }
}
