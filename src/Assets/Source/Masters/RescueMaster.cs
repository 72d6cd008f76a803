/*
 * Records a point where the player can be put back, and lets the player pay to return there.
 * RescueCheckPoint triggers call AddPlayerPosintion to store the car's pose and allow a respawn,
 * and AddLog stores log objects with their poses. ShowPopup pauses time and enables the call
 * button only with enough cash and a stored point. CallBtnClick charges the price, moves the car
 * and logs back and resumes time. CancelBtnClick only hides the popup and resumes.
 */
using Assets.Source.DataControl.GameData;
using Assets.Source.Utilities;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Source.Masters
{

    public class RescueMaster : MonoBehaviour, ISingleton
    {
        public static RescueMaster instance;

        public GameObject rescuePopup;

        public Button callButton;
        public Text rescuePriceText;
        /// <summary>
        /// Taken from DataContainer.userCash for each rescue and shown in rescuePriceText.
        /// </summary>
        public int rescuePrice = 200;

        public class RespawnInfo
        {
            /// <summary>
            /// Stays false until the first checkpoint is reached; while it is false, RespawnPlayer
            /// returns at once and ShowPopup disables the call button.
            /// </summary>
            public bool canSpawn;
            public Vector3 playerPos;
            public Quaternion playerRot;

            public Vector3 trailerPos;
            public Quaternion trailerRot;

            public class LogsInfo
            {
                public GameObject logGO;

                public Vector3 logPos;
                public Quaternion logRot;

                public LogsInfo(GameObject logGO, Vector3 logPos, Quaternion logRot)
                {
                    this.logGO = logGO;
                    this.logPos = logPos;
                    this.logRot = logRot;
                }
            }

            /// <summary>
            /// The list passed to the constructor replaces this one.
            /// </summary>
            public List<LogsInfo> logsInfo = new List<LogsInfo>();

            public RespawnInfo(bool canSpawn, Vector3 playerPos, Quaternion playerRot, Vector3 trailerPos, Quaternion trailerRot, List<LogsInfo> logsInfo)
            {
                this.canSpawn = canSpawn;
                this.playerPos = playerPos;
                this.playerRot = playerRot;
                this.trailerPos = trailerPos;
                this.trailerRot = trailerRot;
                this.logsInfo = logsInfo;
            }

            /// <summary>
            /// Also empties the list given at construction, since that same list object is held
            /// here.
            /// </summary>
            public void ClearInfo()
            {
                canSpawn = false;
                playerPos = Vector3.zero;
                playerRot = Quaternion.identity;

                trailerPos = Vector3.zero;
                trailerRot = Quaternion.identity;
                logsInfo.Clear();
            }
        }

        public RespawnInfo respInfo = new RespawnInfo(false, Vector3.zero, Quaternion.identity, Vector3.zero, Quaternion.identity, new List<RespawnInfo.LogsInfo>());

        private void Awake()
        {
            instance = this;
        }


        public void AddPlayerPosintion()
        {
            // Stores only the car's pose, and each checkpoint overwrites the last one; logs are
            // recorded separately through AddLog.
            var posCurrent = GameMaster.instance.playerCarGO.transform.position;
            var rotCurrent = GameMaster.instance.playerCarGO.transform.rotation;


            respInfo.playerPos = posCurrent;
            respInfo.playerRot = rotCurrent;
            respInfo.canSpawn = true;

        }

        /// <summary>
        /// Entries are only ever added, so an object added twice is restored twice in list order,
        /// and the later entry decides where it ends up.
        /// </summary>
        public void AddLog(Vector3 pos, Quaternion rot, GameObject go)
        {
            var logInfo = new RespawnInfo.LogsInfo(go, pos, rot);
            respInfo.logsInfo.Add(logInfo);
        }

        public void RespawnLog()
        {
            if (respInfo.logsInfo.Count > 0)
            {
                foreach (var l in respInfo.logsInfo)
                {
                    // Inactive log objects keep their current place.
                    if (l.logGO.activeSelf)
                    {
                        l.logGO.transform.position = l.logPos;
                        l.logGO.transform.rotation = l.logRot;
                    }
                }
            }
        }

        private void RespawnPlayer()
        {
            if (respInfo.canSpawn == false)
            {
                return;
            }

            // Time stops while the car is moved and is then set to 1, so the game runs again
            // afterwards even if it was paused before.
            Time.timeScale = 0;

            RCCCarControllerV2 rccScene = GameMaster.instance.playerCarGO.GetComponent<RCCCarControllerV2>();

            //neutral gear when respawning
            rccScene.currentGear = 0;
            // Clearing the gear change and steering input along with the gear makes the car
            // restart still in neutral, and the UI gear scrollbar is reset to match.
            rccScene.changingGear = false;
            rccScene.steerInput = 0;

            UIMaster.instance.gearBoxScrollbar.value = 0;
            rccScene.transform.position = respInfo.playerPos;
            rccScene.transform.rotation = respInfo.playerRot;

            RespawnLog();

            Time.timeScale = 1;
        }

        /// <summary>
        /// Show popup by "Cal Rescue" button
        /// </summary>
        public void ShowPopup()
        {
            // Both conditions must hold: with 150 cash and the default price of 200, the button
            // stays disabled even with a stored point.
            if(DataContainer.instance.userCash >= rescuePrice && respInfo.canSpawn == true)
            {
                callButton.interactable = true;
            }
            else
            {
                callButton.interactable = false;
            }

            rescuePriceText.text = rescuePrice.ToString();

            rescuePopup.SetActive(true);
            // The game stays frozen until one of the two buttons closes the popup.
            Time.timeScale = 0;
        }


        public void CallBtnClick()
        {
            rescuePopup.SetActive(false);

            // The price is taken without a further check here; ShowPopup enables the call button
            // only when cash is at least the price.
            DataContainer.instance.userCash -= rescuePrice;

            RespawnPlayer();

            Time.timeScale = 1;
        }

        public void CancelBtnClick()
        {
            rescuePopup.SetActive(false);

            Time.timeScale = 1;
        }

        public void singleton()
        {
            if (instance == null)
            {
                instance = this;
            }
            else
            {
                DestroyImmediate(gameObject);
            }
        }
    }
}
