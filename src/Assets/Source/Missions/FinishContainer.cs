using Assets.Source.DataControl.GameData;
using Assets.Source.Masters;
using UnityEngine;

namespace Assets.Source.Missions
{
    /// <summary>
    /// Added to a spawn point to make it a finish: shows the point's arrow, and in career the player
    /// reaching it while it is the target wins the level.
    /// </summary>
    public class FinishContainer : MonoBehaviour
    {
        public GameObject arrow;
        public Vector3 defPos;

        void Awake()
        {
            arrow = transform.GetChild(0).gameObject;
            defPos = arrow.transform.position;
            arrow.SetActive(true);
        }

        private void OnTriggerEnter(Collider other)
        {
            if (other.tag == "Player" && GameMaster.instance.target == transform &&
                DataContainer.instance.gameMode == DataContainer.GameModes.CAREER)
            {
                GameMaster.instance.ChangeGameState(GameMaster.GameState.Win);
            }
        }
    }
}
