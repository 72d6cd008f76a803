/*
 * Runs one driving session. StartGame picks the current car from parallel per-car arrays, applies
 * its cameras, torques and upgrades, clears old logs and finish markers, and then spawns the car
 * for either career (from the current level's settings) or freeride. Update does work only in the
 * Play state: it counts down the log respawn, ad, crash-cooldown, time-limit and height-sampling
 * timers, and in career it explodes a car that stays upside down. Other components report
 * checkpoints, logs, crashes and lost cargo; these calls lead to Win or Lose through
 * ChangeGameState, which runs the win or lose handling and then raises onGameStateChange. Most
 * methods reach shared state through the static instance and are gated by gameState.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Source.DataControl.Master;
using Assets.Source.DataControl.GameData;
using Assets.Source.Animations;
using Assets.Source.Missions;
using Assets.Source.Obstacles;
using Assets.Source.Utilities;
using Assets.Source.Misc;
using Assets.Source.Audio;
using static Assets.Source.DataControl.GameData.DataContainer;
using static Assets.Source.DataControl.GameData.DataContainer.LevelSettings;
using UnityEngine;
using UnityEngine.UI;
using FUT;



namespace Assets.Source.Masters
{
    public class GameMaster : MonoBehaviour, ISingleton
    {
        //Inspector.

        //Game objects
        //---------------------------------------------------
        public static GameMaster instance;
        /// <summary>
        /// Career reads these by the 1-based startPointNum and finishPointNum minus one; freeride
        /// spawns at index 4 and marks every other point except 6 as a finish.
        /// </summary>
        public Transform[] spawnPoints;
        /// <summary>
        /// Matched to level settings by each CheckPoint's ind value, not by array position.
        /// </summary>
        public CheckPoint[] checkPoints;
        /// <summary>
        /// Replaced in StartGame by the CarGameObjects entry for the current car.
        /// </summary>
        public GameObject playerCarGO;
        public GameObject explosionGO;
        //---------------------------------------------------
        //---------------------------------------------------

        //---------------------------------------------------

        [HideInInspector]
        public CargoType cargoType;
        // One cargo prefab for each CargoType, and the logs put out for loading.
        public GameObject[] cargoPrefabs;
        public GameObject logsPrefab;

        //Game Settings
        //---------------------------------------------------
        [Header("Game Settings")]
        public float defaultEngineTorque = 3000f;
        public float defaultBrakeTorque = 5000f;
        /// <summary>
        /// If the car is at least this far below the last sampled height when a crash is counted,
        /// AddCrash explodes it.
        /// </summary>
        public float fallDelta = 0.15f;
        public float crashSpeedLimit = 50f;
        /// <summary>
        /// Seconds after a counted crash during which further AddCrash calls are ignored.
        /// </summary>
        public float crashTimeout = 1f;
        /// <summary>
        /// Reloaded into _spawnLogsTimer by each SpawnLogs call, so in freeride a new log set
        /// appears this often.
        /// </summary>
        public float freerideSpawnLogsTimeout = 300f;
        //---------------------------------------------------

        //Game Status
        //---------------------------------------------------
        [Header("Game Status")]
        public GameState gameState = GameState.Pause;
        /// <summary>
        /// Applied by LowGear while low gear is on.
        /// </summary>
        public float lgMaxSpeed = 15f;
        public float lgTorque = 5000f;
        //---------------------------------------------------

        //Dynamic storage


        //---------------------------------------------
        [Header ("Kostili")]
        public float[] EngineFloats;
        /// <summary>
        /// This array and those below it, through HeadLightsesCar, are all indexed by
        /// DataContainer.instance.currentCar, so they need the same length and car order.
        /// </summary>
        public float[] BreaksFloats;
        public GameObject[] CarGameObjects;
        public GameObject[] CarExplosGameObjects;
        public GameObject GameCameraGameObject;
        public Transform[] UpCamerTransform;
        public Transform[] WheelCamerTransform;
        public Transform[] CabinaCamerTransform;
        public HeadLights[] HeadLightsesCar;
        public Button LightButtonGameObject;
        //-------------------------------
        public Image DirtImage;

        public AudioSource MudAudioSource;
        public AudioSource SplashAudioSource;
        /// <summary>
        /// Set only for career levels with a positive time limit; while true, Update turns a
        /// negative timer into a Lose.
        /// </summary>
        public bool countTime;
        /// <summary>
        /// Seconds left, loaded from ls.timeLimit and decreased on every Play frame even when
        /// countTime is false.
        /// </summary>
        public float timer;
        /// <summary>
        /// Counted crashes this run, compared with crashLimit in AddCrash.
        /// </summary>
        public int crashCounter;
        public int crashLimit;
        public Transform target;
        /// <summary>
        /// Crash cooldown; AddCrash counts a crash only when this is zero or below.
        /// </summary>
        private float _crashTimeout;
        /// <summary>
        /// When it goes below zero, Update stores the car's height in oldPosY and reloads it with
        /// fallTime, so the height is sampled every 0.2 s.
        /// </summary>
        private float _fallTimer;
        private float oldPosY;
        private bool carIsRolling;
        /// <summary>
        /// LowGear saves the car's values here before overriding them and restores them on the next
        /// toggle.
        /// </summary>
        private float defMaxSpeed;
        private float defTorque;
        [Header("Offroad Settings")]
        public bool diffLock;
        public bool lowGear;
        [HideInInspector]
        public float grip = 1f;
        private float fallTime = 0.2f;
        [HideInInspector]
        public bool enableCrashes;
        public bool loadLogs;

        /// <summary>
        /// Career copies it from level settings, freeride sets it false; StartGame uses it to
        /// choose between releasing the manipulator and showing the crane button.
        /// </summary>
        private bool enableCargo;
        /// <summary>
        /// Cargo instance from SpawnCargo, destroyed at the next spawn.
        /// </summary>
        private GameObject cargo;

        //Game Mode - FreeRide.
        private float _spawnLogsTimer;
        private List<Transform> logsList = new List<Transform>();
        /// <summary>
        /// Logs reported by AddLog and RemoveLog, reset in StartGame and kept at zero or above.
        /// </summary>
        private int logsCount;
        [HideInInspector]
        public LevelSettings ls;
        /// <summary>
        /// Career finish point, which becomes the target after the last checkpoint.
        /// </summary>
        private Transform finishTransform;

        //advertisments
        private float adTimer = 240f;
        /// <summary>
        /// Counts down in Play; in freeride, once it goes below zero Update requests an
        /// interstitial ad and reloads it with adTimer (240 s).
        /// </summary>
        private float _adTime;

        //weather
        public bool inSnow;
        //rating
        public int gameLevel;
        /// <summary>
        /// Seconds the car has spent rolled over without a break; it is reset to zero on any frame
        /// where the roll condition fails.
        /// </summary>
        private float explosionTime;

        public enum GameState
        {
            StartMenu,
            GameTutorial,
            LevelsMenu,
            Play,
            Pause,
            Win,
            Lose,
            LevelTutorial,
            ShowAd,
            StartLevel,
            ShowAdStart
        }

        /// <summary>
        /// Raised by SendGameState after each real state change.
        /// </summary>
        public static event onGameMaster onGameStateChange;
		
		void SetGameLevel(int level)
		{
			gameLevel = level;
		}

        /// <summary>
        /// Sets instance on every Awake, unlike singleton(), which destroys a second copy.
        /// </summary>
        void Awake()
        {
            instance = this;
        }

        void Update()
        {

            // Outside Play every timer below is frozen, so pausing also stops the countdowns.
            if (gameState != GameState.Play)
                return;

            // Restarts the engine whenever it has stopped during play.
            if (!playerCarGO.GetComponent<RCCCarControllerV2>().engineRunning)
            {
                playerCarGO.GetComponent<RCCCarControllerV2>().KillOrStartEngine();
            }
            //Spawning logs in free ride mode.
            _spawnLogsTimer -= Time.deltaTime;
            if (_spawnLogsTimer < 0f && DataContainer.instance.gameMode == DataContainer.GameModes.FREERIDE)
                SpawnLogs();

            if (_adTime < 0f && DataContainer.instance.gameMode == DataContainer.GameModes.FREERIDE)
            {
                MenuMaster.instance.adMobMan.showInterstitialAd = true;
                _adTime = adTimer;
            }
            _adTime -= Time.deltaTime;

            _crashTimeout -= Time.deltaTime;
            timer -= Time.deltaTime;
            _fallTimer -= Time.deltaTime;

            //Checking crash timer.
            if (countTime && timer < 0)
            {
                //Lose.
                ChangeGameState(GameState.Lose);
                Time.timeScale = 0;
            }
            //---------------------------------------------

            //Checking fall.
            if (_fallTimer < 0)
            {
                oldPosY = playerCarGO.transform.position.y;
                _fallTimer = fallTime;
            }
            //---------------------------------------------

            //Checking car rolling.
            if (playerCarGO.transform.rotation.eulerAngles.z > 80 && playerCarGO.transform.rotation.eulerAngles.z < 280 &&
                !carIsRolling && DataContainer.instance.gameMode == DataContainer.GameModes.CAREER)
            {
                // A z angle between 80 and 280 degrees means the car is tipped past 80 degrees
                // either way. In career, once this lasts over one second of consecutive frames,
                // the explosion starts, and carIsRolling blocks a second one until the next spawn.
                explosionTime += Time.deltaTime;
                if (explosionTime > 1)
                {
                    carIsRolling = true;
                    StartCoroutine(ExplodeCar());
                }
                //Car is up side down!
                
            }
            else
            {
                explosionTime = 0;
            }
            //----------------------------------------------

        }
        private void invokeKost()
        {
            // Called through Invoke to stop any motion left over from the spawn.
            playerCarGO.GetComponent<Rigidbody>().velocity = Vector3.zero;
        }
        #region Start Game

        //Lights will be change
        private void clickButtonLight(int idx)
        {
            // numCar is captured by the listener added in StartGame, so the button toggles the
            // lights of the car selected then.
            HeadLightsesCar[idx].ChangeLight(); 
            Debug.Log("change material to HIT  on material :  " + idx);
        }
        /// <summary>
        /// Time is frozen while the level is rebuilt and restored near the end. State becomes Play
        /// before the car is spawned, so listeners of the event see Play while the spawn is still
        /// being done.
        /// </summary>
        public void StartGame()
        {
            inSnow = false;
            //select coorect car
            int numCar = DataContainer.instance.currentCar;
            // Turns off every car, then enables only the selected one.
            foreach (GameObject c in CarGameObjects)
            {
                c.SetActive(false);
            }
            GameCameraGameObject.GetComponent<RCCCarCamera>().playerCar = CarGameObjects[numCar].transform;
            CarGameObjects[numCar].SetActive(true);
            defaultEngineTorque = EngineFloats [numCar];
            defaultBrakeTorque = BreaksFloats [numCar];
            playerCarGO = CarGameObjects [numCar];
            explosionGO = CarExplosGameObjects [numCar];
            
            // cameras update
            RCCCamManager camMan = GameCameraGameObject.GetComponent<RCCCamManager> ();
            camMan.currentCabinaCamTransform = CabinaCamerTransform [numCar];
            camMan.currentWheelCamTransform = WheelCamerTransform [numCar];
            camMan.currentUpCamTransform = UpCamerTransform [numCar];

            // Called after the cameras are switched to the new car.
            UIMaster.instance.ApplyControls(); // update controlss
            
            // LightButton add Event Controll
            LightButtonGameObject.GetComponent<Button>().onClick.RemoveAllListeners();
            // Old listeners are removed first so repeated starts don't stack several light toggles
            // on the button.
            LightButtonGameObject.GetComponent<Button>().onClick.AddListener(() => clickButtonLight(numCar));
            
            // Car DONT holde startPosition
            playerCarGO.GetComponent<Rigidbody> ().velocity = Vector3.zero; //reset velosity 
            //and call it one more time .. 5 times
            Invoke ("invokeKost",0.1f );
            // Velocity is zeroed again at 0.1, 0.2, 0.3, 0.5 and 0.7 s so the car stays at its
            // start point while physics settles.
            Invoke ("invokeKost",0.2f );
            Invoke ("invokeKost",0.3f );
            Invoke ("invokeKost",0.5f );
            Invoke ("invokeKost",0.7f );

            // Timed ads are enabled only in freeride.
            GMHZ_Show.Instance.show_on_timer =  DataContainer.instance.gameMode == DataContainer.GameModes.FREERIDE;
            GMHZ_Show.Instance.ShowNow();//take ad 
            //Destroy all logs.
            foreach (Log l in FindObjectsOfType<Log>())
                Destroy(l.gameObject);
            // Logs from the last run are destroyed, so the count starts from zero.
            logsCount = 0;

            RescueMaster.instance.respInfo.ClearInfo();
            // Restored to 1 once spawning and upgrades are done.
            Time.timeScale = 0;
            
            ChangeGameState(GameState.Play);
        
            //Cleaning all finishes.
            for (int i = 0; i < spawnPoints.Length; i++)
                if (spawnPoints[i].gameObject.GetComponent<FinishContainer>())
                {
                    // Each finish marker from the last run has its arrow moved back to its default
                    // position and hidden, and then the marker is removed.
                    spawnPoints [i].gameObject.GetComponent<FinishContainer> ().arrow.transform.position = 
                        spawnPoints [i].gameObject.GetComponent<FinishContainer> ().defPos;
                    spawnPoints[i].gameObject.GetComponent<FinishContainer> ().arrow.SetActive(false);
                    Destroy(spawnPoints[i].gameObject.GetComponent<FinishContainer>());

				}
          
            // The car is turned off while it is moved; both spawn methods turn it back on.
            playerCarGO.SetActive(false);
            playerCarGO.GetComponent<RCCCarControllerV2>().currentGear=0;
            playerCarGO.GetComponent<RCCCarControllerV2>().changingGear = false;
            playerCarGO.GetComponent<RCCCarControllerV2>().steerInput = 0f;
            //init level .. spawn on pozition car and track 
            if(DataContainer.instance.gameMode == DataContainer.GameModes.CAREER)
                SpawnCar();
            else
                SpawnCarFreeride();
            // Runs after the spawn and uses the default torques taken from the per-car arrays
            // above.
            UpdateCarUpgrades();


            if (enableCargo)
            {
                playerCarGO.GetComponent<Manipulator>().ReleaseUp();
                UIMaster.instance.craneButton.SetActive(false);
            }
            else
            {
                
                UIMaster.instance.craneButton.SetActive(true);
            }

            UIMaster.instance.gearBoxScrollbar.value = 0f;
            Time.timeScale = 1;


            // Physics is enabled on the car only at the very end.
            playerCarGO.GetComponent<Rigidbody>().isKinematic = false;
        }
        IEnumerator FixInterpolation()
        {
            yield return new WaitForSeconds(1f);
            yield return new WaitForSeconds(2f);

        }
        void UpdateCarUpgrades()
        {
            int tires = DataContainer.instance.upgradesData[DataContainer.instance.currentCar].tires;
            int brakes = DataContainer.instance.upgradesData[DataContainer.instance.currentCar].brakes;
            int engine = DataContainer.instance.upgradesData[DataContainer.instance.currentCar].engine;
            // Each engine level adds a twentieth of the default, e.g. default 3000 at level 4
            // gives 3000 + 600 = 3600; brakes are scaled the same way.
            playerCarGO.GetComponent<RCCCarControllerV2>().engineTorque = 
                defaultEngineTorque + (engine * defaultEngineTorque / 20f);
            playerCarGO.GetComponent<RCCCarControllerV2>().brake = 
                defaultBrakeTorque + (brakes * defaultBrakeTorque / 20f);
            grip = 0.9f + 0.01f * tires;
        }
        //Spawning in Freeride
        void SpawnCarFreeride()
        {
            // Freeride has no cargo, crashes or time limit, and it starts the ad countdown afresh.
            _adTime = adTimer;
            // Cancels explosion, cargo, lost-cargo and log-win coroutines left from the last run.
            StopAllCoroutines();
            enableCargo = false;
            enableCrashes = false;
            countTime = false;
            explosionGO.SetActive(false);
            if (cargo)
                Destroy(cargo);

            for (int i = 0; i < spawnPoints.Length; i++)
            {
                // Index 4 is the freeride spawn and index 6 is excluded, so neither gets a finish
                // marker.
                if (i == 4 || i == 6)
                    continue;
                spawnPoints[i].gameObject.AddComponent(typeof(FinishContainer));
            }

            Transform spawnPoint = spawnPoints[4];

            playerCarGO.transform.position = spawnPoint.position;
            playerCarGO.transform.rotation = spawnPoint.rotation;
			
            playerCarGO.SetActive(true);

            foreach (CheckPoint c in checkPoints)
                c.gameObject.SetActive(false);

            _crashTimeout = 0.0f;
            playerCarGO.GetComponent<RCCCarControllerV2>().canControl = true;
            carIsRolling = false;
            // Logs appear at once, and the freeride timer in Update brings them back after that.
            SpawnLogs();
        }
        
        void SpawnCar()
        {
            StopAllCoroutines();
            // Level settings for the current level, kept in ls for the later checkpoint, log and
            // cargo calls.
            ls = DataContainer.instance.levelSettings[DataContainer.instance.currentLevel];
            SetGameLevel(DataContainer.instance.currentLevel);
            UIMaster.instance.setActInact.SetActiveAndInactiveObjects();

            enableCargo = ls.enableCargo;
            enableCrashes = ls.enableCrashes;
            loadLogs = ls.loadLogs;
            //for debugging.
            if (DataContainer.instance.gameMode == DataContainer.GameModes.FREERIDE)
                loadLogs = false;

            if(cargo)
                Destroy(cargo);
            // startPointNum is 1-based, e.g. 1 selects spawnPoints[0].
            Transform spawnPoint = spawnPoints[ls.startPointNum - 1];
            explosionGO.SetActive(false);

            playerCarGO.transform.position = spawnPoint.position;
            playerCarGO.transform.rotation = spawnPoint.rotation;
            playerCarGO.SetActive(true);
            
            // Log levels hide every checkpoint and are won through AddLog, not at a finish.
            if (loadLogs)
            {
                SpawnLogs();
                foreach (CheckPoint c in checkPoints)
                    c.gameObject.SetActive(false);
            }
            else
            {
                finishTransform = spawnPoints[ls.finishPointNum - 1];
                finishTransform.gameObject.AddComponent(typeof(FinishContainer));            

                foreach (CheckPoint c in checkPoints)
                {
                    c.gameObject.SetActive(false);
                    // Only the first checkpoint listed for the level is enabled and targeted;
                    // NextCheckPoint moves on from there.
                    if (c.ind == ls.checkPoints[0])
                    {
                        target = c.transform;
                        c.gameObject.SetActive(true);
                    }
                }
                
            }


            crashLimit = ls.crashCount;
            // A time limit of zero or less turns off the countdown.
            countTime = ls.timeLimit > 0 ? true : false;
            timer = ls.timeLimit;
            crashCounter = 0;
            _crashTimeout = 0.0f;
            UIMaster.instance.CountCrashes(0, crashLimit);
            playerCarGO.GetComponent<RCCCarControllerV2>().canControl = true;
            if (!playerCarGO.GetComponent<RCCCarControllerV2>().engineRunning)
            {
                playerCarGO.GetComponent<RCCCarControllerV2>().KillOrStartEngine();               

            }
            carIsRolling = false;
            // The cargo appears one second later, on top of the car.
            if (enableCargo)
                StartCoroutine(SpawnCargo());
            else
            {

            }
        }
        IEnumerator DisableTopCollider()
        {
            yield return new WaitForSeconds(1f);

        }
        void SpawnLogs()
        {
            // Reloads the freeride timer on each call, whatever the mode.
            _spawnLogsTimer = freerideSpawnLogsTimeout;          
            StartCoroutine(SpawnLogsFreeride());
        }
        IEnumerator SpawnLogsFreeride()
        {
            // The prefab is created at the end of the frame; it has no position argument, so it
            // keeps the placement stored in the prefab.
            yield return new WaitForEndOfFrame();

            Instantiate(logsPrefab);
        }

        IEnumerator SpawnCargo()
        {
            yield return new WaitForSeconds(1);
            cargoType = ls.cargoType;
            // The prefab array is indexed by the CargoType's integer value, so it must follow the
            // enum order.
            cargo = Instantiate(cargoPrefabs[(int)cargoType], playerCarGO.transform.position, playerCarGO.transform.rotation);
        }
		#endregion


		/// <summary>
		/// Hides the reached checkpoint, finds its index in the level's list and enables the next
		/// one, or targets the finish after the last one.
		/// </summary>
		public void NextCheckPoint (CheckPoint oldCP) 
		{
			oldCP.gameObject.SetActive (false);
			for (int i=0;i<ls.checkPoints.Length;i++) 
			{
				if (ls.checkPoints [i] == oldCP.ind) 
				{
					if (i + 1 != ls.checkPoints.Length)
					{ 
						foreach (CheckPoint c in checkPoints) 
						{
							if (c.ind == ls.checkPoints [i + 1]) 
							{
								target = c.transform;
								c.gameObject.SetActive (true);
							}
						}
					}
					else 
					{
						target = finishTransform;
					}
				}
			}
		}
        /// <summary>
        /// Reaching the level's logsCount starts LogsWin, which gives the win one second later.
        /// </summary>
        public void AddLog()
        {
            logsCount++;
            if (logsCount >= ls.logsCount)
            {
                StartCoroutine(LogsWin());
            }
        }
        public void RemoveLog()
        {
            logsCount--;
            if (logsCount < 0)
                logsCount = 0;
        }
        IEnumerator LogsWin()
        {

            yield return new WaitForSeconds(1f);
            ChangeGameState(GameState.Win);
            GMHZ_Show.Instance.ShowNow();
        }
		public void AddCrash()
		{
            // Crashes are ignored during the cooldown or when crashes are off for the level.
            if (_crashTimeout > 0.0f || !enableCrashes)
                return;
            _crashTimeout = crashTimeout;
            crashCounter++;
            UIMaster.instance.CountCrashes(crashCounter, crashLimit);

            // Positive when the car is lower than it was at the last 0.2 s height sample.
            float fallHeight = oldPosY - playerCarGO.transform.position.y;
            // Any one of these explodes the car: the crash limit is reached, the fall is too deep,
            // or the speed is above crashSpeedLimit. The explosion starts only while still in
            // Play.
            if (crashCounter >= crashLimit ||
                fallHeight >= fallDelta ||
                playerCarGO.GetComponent<RCCCarControllerV2>().speed > crashSpeedLimit)
            {
                
                //Explode.
                if (gameState == GameState.Play)
                    StartCoroutine(ExplodeCar());
            }
        }
        public void CargoLost()
        {
            // The lose comes 0.7 s later through LostCargo.
            if (gameState == GameState.Play)
                StartCoroutine(LostCargo());
        }
        IEnumerator LostCargo()
        {
            yield return new WaitForSeconds(0.7f);
                ChangeGameState(GameState.Lose);
        }
        /// <summary>
        /// Marks the level clear, opens the next level only if it is still closed, pays the bonus
        /// and saves the data container.
        /// </summary>
        void WinCareer ()
        {
            playerCarGO.SetActive(false);  

            //Update DC.
            DataContainer.instance.levelSettings[DataContainer.instance.currentLevel].state = LevelSettings.LevelState.Clear;
            
            // The last level has no next one to open.
            if(DataContainer.instance.currentLevel < DataContainer.instance.levelSettings.Length - 1)
            {
                if (DataContainer.instance.levelSettings[DataContainer.instance.currentLevel + 1].state == LevelSettings.LevelState.Close)
                    DataContainer.instance.levelSettings[DataContainer.instance.currentLevel + 1].state = LevelSettings.LevelState.Open;
            }
            
            
            DataContainer.instance.userCash += ls.bonus;
            
            //Data.
            UIMaster.instance.UpdateWinScreen(ls.bonus);

            DataContainer.instance.saveContainer();
            
            //Audio.
            AudioMaster.instance.PlayLevelComplete();

            instance.MudAudioSource.Stop();
            
        }
        void Lose ()
        {

            // The camera goes back to default before the lose screen appears and time is frozen.
            Camera.main.GetComponent<RCCCamManager>().DefaultCamera();

            playerCarGO.SetActive(false);
            
            AudioMaster.instance.PlayLevelFailed();
            
            
            UIMaster.instance.UpdateLoseScreen();

            Time.timeScale = 0;

            GMHZ_Show.Instance.ShowNow();
        }

        /// <summary>
        /// Does nothing when the state is unchanged, so the win and lose handling runs once for
        /// each move into those states.
        /// </summary>
        public void ChangeGameState(GameState state)
        {
            if (gameState != state)
            {
                gameState = state;
                if (state == GameState.Win)
                {
					
                    Camera.main.GetComponent<RCCCamManager>().DefaultCamera();

                     WinCareer ();
                }
                if (state == GameState.Lose)
                {

                    Lose();
                }

                //Sending message.
                SendGameState(state);
            }
            
        }


        /// <summary>
        /// Toggle. Turning it on saves the current torque and max speed and applies the low gear
        /// values with manual gearing; turning it off restores them.
        /// </summary>
        public void LowGear()
        {
            RCCCarControllerV2 rcc = playerCarGO.GetComponent<RCCCarControllerV2>();
            if (lowGear)
            {
                rcc.automaticGear = true;
                rcc.engineTorque = defTorque;
                rcc.maxspeed = defMaxSpeed;
                lowGear = false;
            }
            else
            {
                defMaxSpeed = rcc.maxspeed;
                defTorque = rcc.engineTorque;
                // First gear is forced only when the car is not in reverse.
                if (!rcc.reverseGear)
                    rcc.currentGear = 0;
                rcc.automaticGear = false;
                rcc.engineTorque = lgTorque;
                rcc.maxspeed = lgMaxSpeed;
                lowGear = true;
            }
        }
        /// <summary>
        /// Toggle. The diff lock goes with manual gearing and is released with automatic gearing.
        /// </summary>
        public void DiffLock()
        {
            RCCCarControllerV2 rcc = playerCarGO.GetComponent<RCCCarControllerV2>();
            if (diffLock)
            {
                rcc.automaticGear = true;
                rcc.diffLock = false;
                diffLock = false;
            }
            else
            {
                rcc.automaticGear = false;
                rcc.diffLock = true;
                diffLock = true;
            }
        }

        void SendGameState (GameState state)
        {
            // Without subscribers it only logs a warning.
            if (onGameStateChange != null)
            {
                onGameStateChange(state);
            }
            else
                Debug.LogWarning("No listeners found for event 'onGameStateChange'");
        }

        /// <summary>
        /// Sets Pause directly, without the event, so Update stops at once and later crashes can't
        /// start a second explosion; after 0.7 s it moves to Lose.
        /// </summary>
        IEnumerator ExplodeCar()
        {
            
            gameState = GameState.Pause;
            explosionGO.SetActive(true);
            yield return new WaitForSeconds(0.7f);
            ChangeGameState(GameState.Lose);
        }

        /// <summary>
        /// Keeps the first instance and destroys the game object of any later one.
        /// </summary>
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
