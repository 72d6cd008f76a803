/*
 * Runs the in-level HUD. Each frame it shows the career timer and the crash counter. When a level
 * or freeride starts it sets up the gearbox, off-road and rescue controls, and it plays a
 * three-step countdown that keeps the player car's controller disabled. It also switches steering
 * between arrows, wheel and gyro. Most button handlers pass the new state to
 * GameMaster.ChangeGameState, whose listeners switch the screens, and they read or write level,
 * mode and control settings on DataContainer. GameMaster, DataContainer and AudioMaster are
 * reached through their static instances, and the car's RCCCarControllerV2 through
 * GameMaster.playerCarGO, so these must exist before StartGame, ApplyControls or the gear methods
 * run.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Source.Audio;
using Assets.Source.DataControl.GameData;
using Assets.Source.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Source.Masters
{
    public class UIMaster : MonoBehaviour, ISingleton
    {
        /// <summary>
        /// Awake sets this to whichever UIMaster woke last, while singleton() keeps the first one
        /// instead.
        /// </summary>
        public static UIMaster instance;

        [Header("Screens")]
        public Tutorial tutorCanvas;
        public GameObject CraneUI;
        public Text bonusText;
        public Text crashCounter;
        /// <summary>
        /// Each text's parent object is the visible panel, so Update and StartGame toggle the
        /// parent rather than the text itself.
        /// </summary>
        public Text[] timerTexts;
        /// <summary>
        /// UpdateLoseScreen clears these so no touch input stays held after a loss.
        /// </summary>
        public RCCUIController[] inputs;
        public GameObject chooseSteeringScreen;
        public Button nextLevelButton;

        public Scrollbar gearBoxScrollbar;
        public Button gearBoxButton;

        public GameObject startMenuCar;
        public GameObject countDown;

        [Header("OffRoad Buttons")]
        public GameObject lowOffButton;
        public GameObject lowOnButton;
        public GameObject diffLockOffButton;
        public GameObject diffLockOnButton;

        [Header("Controls")]
        public RectTransform steeringWheel;
        public GameObject[] arrows;
        public GameObject rescueBtn;
        public GameObject rescueCP;
        public GameObject craneButton;

        /// <summary>
        /// kostilEnumerator hides this during the frames after a control choice, but only while the
        /// state is Pause.
        /// </summary>
        public GameObject kostilUIcloseWindow;

        public SetObjActiveOnLevel setActInact;

        void Awake()
        {
            instance = this;
        }

        void Update()
        {
            // In career mode with countTime on, every frame shows the timer panels and formats
            // GameMaster.timer as mm:ss. For example 125.4 rounds to 125 seconds and shows 02:05.
            // Minutes are not capped, so 3725 seconds shows 62:05.
            if(GameMaster.instance.countTime && DataContainer.instance.gameMode == DataContainer.GameModes.CAREER)
            {
                foreach (var item in timerTexts)
                {
                    if (!item.transform.parent.gameObject.activeSelf)
                    {
                        item.transform.parent.gameObject.SetActive(true);
                    }

                    int s = Mathf.RoundToInt(GameMaster.instance.timer);
                    int m = s / 60;
                    s = s % 60;

                    item.text = m.ToString("00") + ":" + s.ToString("00");
                }
            }

            // The crash panel is hidden when crashes are off or the mode is freeride, and shown
            // otherwise. SetActive is called only when the panel's state has to change.
            if(!GameMaster.instance.enableCrashes || DataContainer.instance.gameMode == DataContainer.GameModes.FREERIDE)
            {
                if (crashCounter.transform.parent.gameObject.activeSelf)
                {
                    crashCounter.transform.parent.gameObject.SetActive(false);
                }
            } else
            {
                if (!crashCounter.transform.parent.gameObject.activeSelf)
                {
                    crashCounter.transform.parent.gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Resets the HUD for a new level: it hides the crane UI and the timer panels, and Update
        /// shows the timers again once counting runs in career mode. It then rebinds the gear
        /// controls, syncs the off-road buttons, sets the rescue buttons by mode, applies the
        /// steering and restarts the countdown.
        /// </summary>
        public void StartGame()
        {
            CraneUI.SetActive(false);
            foreach (var item in timerTexts)
            {
                item.transform.parent.gameObject.SetActive(false);
            }
            // Listeners are cleared before new ones are added, so repeated starts don't stack
            // duplicate handlers.
            gearBoxScrollbar.onValueChanged.RemoveAllListeners();
            gearBoxScrollbar.onValueChanged.AddListener((float value) => {
                ChangeGear(value);
                Debug.Log(value);
            });
            gearBoxButton.onClick.RemoveAllListeners();
            gearBoxButton.onClick.AddListener(() => {
                // The button flips the scrollbar between 0 and 1, which fires onValueChanged and
                // so ChangeGear. Any value other than exactly 0 becomes 0.
                gearBoxScrollbar.value = gearBoxScrollbar.value == 0f ? 1 : 0;
                AudioMaster.instance.GearShift();
            });

            // These run only when GameMaster already has the mode on, and each ends by calling the
            // GameMaster method of the same name.
            if (GameMaster.instance.lowGear)
            {
                LowGear();
            }

            if (GameMaster.instance.diffLock)
            {
                DiffLock();
            }

            if (DataContainer.instance.gameMode == DataContainer.GameModes.FREERIDE)
            {
                rescueBtn.SetActive(true);
                rescueCP.SetActive(true);
            }
            else
            {
                rescueBtn.SetActive(false);
                rescueCP.SetActive(false);
            }

            ApplyControls();

            // Stopping all coroutines first ends any countdown or control coroutine left from an
            // earlier start.
            StopAllCoroutines();
            StartCoroutine(LevelBGMusicOn());
        }

        /// <summary>
        /// Waits one frame, starts the level music and start sound, then counts 3, 2, 1 at 0.65 s
        /// each and shows GO! for another 0.65 s. The engine is set running but the controller
        /// stays disabled until GO!, so the car can't be driven during the count. Leaving the Play
        /// state mid-count hides the label and re-enables the controller, but the loop keeps
        /// counting. WaitForSeconds uses scaled time, so a pause with timeScale 0 holds the count.
        /// </summary>
        IEnumerator LevelBGMusicOn() {
            yield return null;
            
            countDown.SetActive(true);
            AudioMaster.instance.StopPlaying();
            AudioMaster.instance.PLayLevelBG();

            AudioMaster.instance.PlayStartSound();
            int timer = 3;
            WaitForSeconds wfs = new WaitForSeconds(0.65f);
            RCCCarControllerV2 rcc = GameMaster.instance.playerCarGO.GetComponent<RCCCarControllerV2>();
            rcc.engineRunning = true;
            rcc.enabled = false;
            Text textCountDown = countDown.GetComponent<Text>();
            while (timer > 0)
            {
                // Post-decrement shows the value before it drops: timer 3 shows 3 and leaves 2, so
                // the label reads 3, 2, 1.
                textCountDown.text = (timer--).ToString();
                if (GameMaster.instance.gameState != GameMaster.GameState.Play)
                {
                    countDown.SetActive(false);
                    rcc.enabled = true;
                }
                yield return wfs;
            }
            textCountDown.text = "GO!";
            rcc.enabled = true;
            yield return wfs;
            countDown.SetActive(false);
        }

        /// <summary>
        /// Toggles between stopped and normal time; any timeScale other than exactly 1 becomes 1.
        /// </summary>
        public void MapBtn()
        {
            Time.timeScale = Time.timeScale == 1 ? 0 : 1;
        }

        /// <summary>
        /// Sets freeride mode and queues the freeride tutorial, which leads to the levels menu. It
        /// then repeats StartGame's HUD setup but skips the crane, the off-road sync and the
        /// countdown, and its gear listener does not log.
        /// </summary>
        public void StartFreeride()
        {
            DataContainer.instance.gameMode = DataContainer.GameModes.FREERIDE;
            tutorCanvas.nextState = GameMaster.GameState.LevelsMenu;
            tutorCanvas.UpdateTutorText(DataContainer.instance.freerideTutorialMessages);
            AudioMaster.instance.ButtonClick();
            foreach (var item in timerTexts)
            {
                item.transform.parent.gameObject.SetActive(false);
            }
            
            gearBoxScrollbar.onValueChanged.RemoveAllListeners();
            gearBoxScrollbar.onValueChanged.AddListener((float value) => {
                ChangeGear(value);
            });
            gearBoxButton.onClick.RemoveAllListeners();
            gearBoxButton.onClick.AddListener(() => {
                gearBoxScrollbar.value = gearBoxScrollbar.value == 0f ? 1 : 0;
                AudioMaster.instance.GearShift();
            });

            // The mode was set to freeride at the top, so this always takes the first branch.
            if (DataContainer.instance.gameMode == DataContainer.GameModes.FREERIDE)
            {
                rescueBtn.SetActive(true);
                rescueCP.SetActive(true);
            }
            else
            {
                rescueBtn.SetActive(false);
                rescueCP.SetActive(false);
            }
            ApplyControls();
        }

        /// <summary>
        /// Applies the stored DataContainer.controlType to the HUD and the car without writing it
        /// back. The Controls methods below do the same for one type, and they also store it and
        /// start kostilEnumerator. Gyro sets only the accelerometer flag and leaves
        /// steeringWheelControl as it was.
        /// </summary>
        public void ApplyControls()
        {
            if (DataContainer.instance.controlType == DataContainer.ControlTypes.ARROW)
            {
                steeringWheel.gameObject.SetActive(false);
                foreach (var item in arrows)
                {
                    item.SetActive(true);
                }
                GameMaster.instance.playerCarGO.GetComponent<RCCCarControllerV2>().steeringWheelControl = false;
                GameMaster.instance.playerCarGO.GetComponent<RCCCarControllerV2>().useAccelerometerForSteer = false;
            }
            else if (DataContainer.instance.controlType == DataContainer.ControlTypes.WHEEL)
            {
                steeringWheel.gameObject.SetActive(true);
                foreach (var item in arrows)
                {
                    item.SetActive(false);
                }
                GameMaster.instance.playerCarGO.GetComponent<RCCCarControllerV2>().steeringWheelControl = true;
                GameMaster.instance.playerCarGO.GetComponent<RCCCarControllerV2>().useAccelerometerForSteer = false;
            }
            else if (DataContainer.instance.controlType == DataContainer.ControlTypes.GYRO)
            {
                steeringWheel.gameObject.SetActive(false);
                foreach (var item in arrows)
                {
                    item.SetActive(false);
                }
                GameMaster.instance.playerCarGO.GetComponent<RCCCarControllerV2>().useAccelerometerForSteer = true;
            }
        }

        /// <summary>
        /// Runs for ten frames and hides kostilUIcloseWindow at the end of any frame in which the
        /// state is Pause. WaitForEndOfFrame still advances when timeScale is 0, so this works
        /// during a pause.
        /// </summary>
        IEnumerator kostilEnumerator()
        {
            
              int i = 0;
                while (i < 10)
                {

                    if(GameMaster.instance.gameState == GameMaster.GameState.Pause)
                    {
                        kostilUIcloseWindow.SetActive(false);
                    }

                    yield return new WaitForEndOfFrame();
                    i++;
                }
        }

        public void ControlsDriveWheel()
        {
            steeringWheel.gameObject.SetActive(true);
            foreach (var item in arrows)
            {
                item.SetActive(false);
            }
            GameMaster.instance.playerCarGO.GetComponent<RCCCarControllerV2>().steeringWheelControl = true;
            GameMaster.instance.playerCarGO.GetComponent<RCCCarControllerV2>().useAccelerometerForSteer = false;
            DataContainer.instance.controlType = DataContainer.ControlTypes.WHEEL;

            StartCoroutine(kostilEnumerator());
        
        }

        public void ControlsGyro()
        {
            steeringWheel.gameObject.SetActive(false);
            foreach (var item in arrows)
            {
                item.SetActive(false);
            }
            GameMaster.instance.playerCarGO.GetComponent<RCCCarControllerV2>().useAccelerometerForSteer = true;
            DataContainer.instance.controlType = DataContainer.ControlTypes.GYRO;

            StartCoroutine(kostilEnumerator());
        }

        public void ControlsArrows()
        {
            steeringWheel.gameObject.SetActive(false);
            foreach (var item in arrows)
            {
                item.SetActive(true);
            }
            GameMaster.instance.playerCarGO.GetComponent<RCCCarControllerV2>().steeringWheelControl = false;
            GameMaster.instance.playerCarGO.GetComponent<RCCCarControllerV2>().useAccelerometerForSteer = false;
            DataContainer.instance.controlType = DataContainer.ControlTypes.ARROW;

            StartCoroutine(kostilEnumerator());
        }

        /// <summary>
        /// Shows, for example, 2 / 5 for crashNum 2 and limit 5.
        /// </summary>
        public void CountCrashes(int crashNum, int limit)
        {
            crashCounter.text = crashNum + " / " + limit;
        }

        #region Buttons

        public void OpenLevelsMenu()
        {
            GameMaster.instance.ChangeGameState(GameMaster.GameState.LevelsMenu);
            AudioMaster.instance.ButtonClick();
        }

        public void OpenStartMenu()
        {
            GameMaster.instance.ChangeGameState(GameMaster.GameState.StartMenu);
            AudioMaster.instance.ButtonClick();
        }

        /// <summary>
        /// Steps through the messages while any remain. With three messages, indices 0 and 1 step
        /// on, and at index 2 the tutorial's nextState is applied.
        /// </summary>
        public void CloseTutorial()
        {
            if (tutorCanvas.currentMessage + 1 < tutorCanvas.tutText.Length)
            {
                tutorCanvas.NextMessage();
            }
            else
            {
                GameMaster.instance.ChangeGameState(tutorCanvas.nextState);
            }
            AudioMaster.instance.ButtonClick();
        }

        /// <summary>
        /// Advances only if a next level exists, and currentLevel and gameLevel rise together so
        /// they stay in step. On the last level it stays put but still reloads that level's
        /// tutorial and enters ShowAdStart, which MenuMaster routes to LevelTutorial.
        /// </summary>
        public void NextLevel()
        {
            AudioMaster.instance.ButtonClick();
            if (DataContainer.instance.currentLevel + 1 < DataContainer.instance.levelSettings.Length)
            {
                DataContainer.instance.currentLevel++;
                GameMaster.instance.gameLevel++;

                setActInact.SetActiveAndInactiveObjects();
            }

            string[] tut = new string[] { DataContainer.instance.levelSettings[DataContainer.instance.currentLevel].tutorial };
            tutorCanvas.UpdateTutorText(tut);
            GameMaster.instance.ChangeGameState(GameMaster.GameState.ShowAdStart);
        }

        public void Restart()
        {
            AudioMaster.instance.ButtonClick();
            GameMaster.instance.ChangeGameState(GameMaster.GameState.ShowAd);
        }

        /// <summary>
        /// With time stopped, FixedUpdate halts and the WaitForSeconds-based countdown freezes, so
        /// the countdown label is hidden as well.
        /// </summary>
        public void PauseOn()
        {
            AudioMaster.instance.ButtonClick();
            Time.timeScale = 0;
            GameMaster.instance.ChangeGameState(GameMaster.GameState.Pause);
            countDown.SetActive(false);
        }

        public void PauseOff()
        {
            AudioMaster.instance.ButtonClick();
            Time.timeScale = 1;
            GameMaster.instance.ChangeGameState(GameMaster.GameState.Play);
        }
        #endregion

        /// <summary>
        /// Disables Next Level on the last level; with 10 levels, currentLevel 9 gives 9 + 1 == 10.
        /// </summary>
        public void UpdateWinScreen(int bonus) {
            AudioMaster.instance.ButtonClick();
            bonusText.text = bonus.ToString();
            if (DataContainer.instance.currentLevel + 1 == DataContainer.instance.levelSettings.Length)
            {
                nextLevelButton.interactable = false;
            }
            else
            {
                nextLevelButton.interactable = true;
            }
            GameMaster.instance.ChangeGameState(GameMaster.GameState.Win);
        }

        /// <summary>
        /// Releases every on-screen input and recenters the steering wheel before entering the lose
        /// state, so nothing stays pressed into the next attempt.
        /// </summary>
        public void UpdateLoseScreen()
        {
            foreach (var item in inputs)
            {
                item.pressing = false;
                item.input = 0;
            }
            steeringWheel.localRotation = Quaternion.identity;
            GameMaster.instance.ChangeGameState(GameMaster.GameState.Lose);
        }

        /// <summary>
        /// Goes to the LevelsMenu state and hides the player car, with no click sound.
        /// </summary>
        public void ToMainMenu()
        {
            GameMaster.instance.ChangeGameState(GameMaster.GameState.LevelsMenu);
            GameMaster.instance.playerCarGO.SetActive(false);
        }

        /// <summary>
        /// Shared by ChangeGear and GearBoxKostil, and each re-fetches it from the player car
        /// before use.
        /// </summary>
        RCCCarControllerV2 rcc;
        IEnumerator GearBoxKostil()
        {
            rcc = GameMaster.instance.playerCarGO.GetComponent<RCCCarControllerV2>();
            WaitForSeconds wfs = new WaitForSeconds(0.5f);
            while (true)
            {
                yield return wfs;
                if (rcc.reverseGear)
                {
                    gearBoxScrollbar.value = 0;
                    rcc.changingGear = false;
                    rcc.automaticGear = true;
                    rcc.reverseGear = false;
                }
                else
                {
                    gearBoxScrollbar.value = 1;
                    rcc.changingGear = false;
                    rcc.automaticGear = false;
                    rcc.reverseGear = true;
                }
                gearBoxScrollbar.value = (gearBoxScrollbar.value == 0) ? 1 : 0;
                
            }
        }

        /// <summary>
        /// Rounds the scrollbar value. Mathf.RoundToInt rounds halves to even, so 0.5 or below
        /// gives 0, which means forward with automatic gearing, and anything above gives 1, which
        /// means reverse with automatic off. changingGear is cleared in both cases.
        /// </summary>
        public void ChangeGear(float val)
        {
            rcc = GameMaster.instance.playerCarGO.GetComponent<RCCCarControllerV2>();
            if (Mathf.RoundToInt(val) == 0)
            {
                rcc.changingGear = false;
                rcc.automaticGear = true;
                rcc.reverseGear = false;
            }
            else
            {
                rcc.changingGear = false;
                rcc.automaticGear = false;
                rcc.reverseGear = true;
            }
            
        }

        /// <summary>
        /// Chooses the visible button from lowGear as read before GameMaster.LowGear is called.
        /// When lowGear is true, lowOffButton is shown and lowOnButton hidden.
        /// </summary>
        public void LowGear()
        {
            if (GameMaster.instance.lowGear)
            {
                lowOnButton.SetActive(false);
                lowOffButton.SetActive(true);
            }
            else
            {
                lowOnButton.SetActive(true);
                lowOffButton.SetActive(false);
            }
            GameMaster.instance.LowGear();
        }

        /// <summary>
        /// Same pattern as LowGear, reading diffLock before GameMaster.DiffLock is called.
        /// </summary>
        public void DiffLock()
        {
            if (GameMaster.instance.diffLock)
            {
                diffLockOnButton.SetActive(false);
                diffLockOffButton.SetActive(true);
            }
            else
            {
                diffLockOnButton.SetActive(true);
                diffLockOffButton.SetActive(false);
            }
            GameMaster.instance.DiffLock();
        }

        /// <summary>
        /// Keeps the first registered instance and destroys the whole GameObject of any later one.
        /// Awake does not call this.
        /// </summary>
        public void singleton()
        {
            if (instance == null) instance = this;
            else DestroyImmediate(this.gameObject);
        }
    }
}
