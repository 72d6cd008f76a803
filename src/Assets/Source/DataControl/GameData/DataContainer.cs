/*
 * Holds the player's progress and the level definitions in a ScriptableObject and stores them in a
 * binary file under the persistent data path. initializeContainer publishes the asset through the
 * static instance. loadContainer copies saved progress over the asset's fields but takes each
 * level's layout settings from the asset. saveContainer and createContainerData write the current
 * fields back. The file keeps first-run flag, current level and car, cash, control type, upgrades
 * and level settings. gameMode and the tutorial messages never reach it, so they always come from
 * the asset.
 */
using Assets.Source.DataControl.Base;
using Assets.Source.Utilities;
using UnityEngine;

namespace Assets.Source.DataControl.GameData
{
    public class DataContainer : BaseDataContainer
    {
        /// <summary>
        /// initializeContainer sets this, and other classes read DataContainer.instance, so
        /// initializeContainer must run before any such read.
        /// </summary>
        public static DataContainer instance;

        public bool firstRun;
        public int currentLevel;
        public int currentCar;
        [HideInInspector] public bool showControlsSetup;
        /// <summary>
        /// These flags are not part of the save file; they last only while the asset is loaded.
        /// </summary>
        [HideInInspector] public bool showMainTutorial;

        [Header("Player Data")]
        [SerializeField] public int userCash;
        [SerializeField] public GameModes gameMode;
        [SerializeField] public ControlTypes controlType;
        /// <summary>
        /// GarageMenu indexes this by car number, and resetAllToInitialValues zeroes every entry.
        /// </summary>
        public UpgradesData[] upgradesData;

        [Header("Levels Settings")]
        public string[] gameTutorialMessages;
        public string[] freerideTutorialMessages;
        /// <summary>
        /// Indexed by level number; currentLevel selects the entry whose tutorial GarageMenu shows.
        /// </summary>
        public LevelSettings[] levelSettings;

        #region Container Methods

        public override void initializeContainer()
        {
            instance = this;
            Debug.Log("<b>Data Container initialized</b>");
        }

        public override void saveContainer()
        {
            var gameData = CreateDataObject();
            var path = GetSavePath();

            DataSerializer.WriteToBinaryFile<GameDataObject>(path, gameData, false);
            Debug.Log("<color=green>[Save report] saved <b>levels</b> resources</color>\npath: " + path);
        }

        /// <summary>
        /// A missing or broken file ends in the catch, which writes a new file from the current
        /// asset values; a file that could not be opened just now is kept.
        /// </summary>
        public override void loadContainer()
        {
            try
            {
                var path = GetSavePath();
                var loaded = DataSerializer.ReadFromBinaryFile<GameDataObject>(path);

                firstRun = loaded.firstRun;
                currentLevel = loaded.currentLevel;
                currentCar = loaded.currentCar;
                userCash = loaded.userCash;
                upgradesData = loaded.upgradesData;
                controlType = loaded.controlType;

                // Only the level state comes from the save, the rest is taken from the asset
                for (int i = 0; i < loaded.levelSettings.Length && i < levelSettings.Length; i++)
                {
                    // For example, with 12 saved entries and 10 in the asset, indices 0 to 9 get
                    // the asset's values and saved entries 10 and 11 are not touched.
                    var saved = loaded.levelSettings[i];
                    // Saved levels beyond the asset's are left out.
                    var source = levelSettings[i];

                    // Each saved entry keeps only its state; these lines overwrite the rest with
                    // the asset's layout, so level edits in the asset reach existing saves.
                    saved.night = source.night;
                    saved.enableCrashes = source.enableCrashes;
                    saved.crashCount = source.crashCount;
                    saved.loadLogs = source.loadLogs;
                    saved.logsCount = source.logsCount;
                    saved.enableCargo = source.enableCargo;
                    saved.cargoType = source.cargoType;
                    saved.startPointNum = source.startPointNum;
                    saved.finishPointNum = source.finishPointNum;
                    saved.bonus = source.bonus;
                    saved.timeLimit = source.timeLimit;
                    saved.checkPoints = source.checkPoints;
                    saved.tutorial = source.tutorial;
                }

                // With equal lengths the loaded array replaces the asset's. Otherwise only
                // overlapping indices are copied and the array keeps the asset's length: 8 saved
                // against 10 in the asset leaves levels 8 and 9 as the asset had them.
                if (levelSettings.Length == loaded.levelSettings.Length)
                {
                    levelSettings = loaded.levelSettings;
                }
                else
                {
                    for (int i = 0; i < loaded.levelSettings.Length && i < levelSettings.Length; i++)
                    {
                        levelSettings[i] = loaded.levelSettings[i];
                    }
                }

                Debug.Log("<color=orange>[Load report] loaded <b>levels</b> resources</color>\npath: " + path);
            }
            catch (System.Exception e)
            {
                // Writes the current values in place of a missing or broken save; nothing is reset
                // first. A save that could not be opened just now stays as it is.
                if (!(e is System.IO.IOException) || e is System.IO.FileNotFoundException)
                    createContainerData();
            }
        }

        /// <summary>
        /// Writes the same data to the same path as saveContainer; only the log message differs.
        /// </summary>
        public override void createContainerData()
        {
            var gameData = CreateDataObject();
            var path = GetSavePath();

            DataSerializer.WriteToBinaryFile<GameDataObject>(path, gameData, false);
            Debug.Log("<color=red>[Create report] created <b>levels</b> resources</color>\npath: " + path);
        }

        /// <summary>
        /// Only fields in memory change; nothing reaches the file until saveContainer or
        /// createContainerData runs.
        /// </summary>
        public void resetAllToInitialValues()
        {
            firstRun = true;
            currentLevel = 0;
            currentCar = 0;

            foreach (var level in levelSettings)
            {
                level.state = LevelSettings.LevelState.Close;
            }
            // Every level is closed first and then level 0 is opened, so only the first level is
            // playable. An empty levelSettings array makes this index throw.
            levelSettings[0].state = LevelSettings.LevelState.Open;

            userCash = 0;

            foreach (var upgrade in upgradesData)
            {
                upgrade.engine = 0;
                upgrade.brakes = 0;
                upgrade.tires = 0;
            }
        }

        private GameDataObject CreateDataObject()
        {
            // The arrays are passed by reference, so the data object shares them with this asset.
            return new GameDataObject(firstRun, currentLevel, currentCar, userCash, gameMode, controlType, upgradesData, gameTutorialMessages, freerideTutorialMessages, levelSettings);
        }

        private static string GetSavePath()
        {
            // Joins the platform's persistent data folder and the file name with a slash, giving
            // the same path on every call.
            return string.Format("{0}/{1}", Application.persistentDataPath, "GameData.dat");
        }

        #endregion

        #region Data Types

        /// <summary>
        /// Upgrade levels for one car; a reset sets them to 0, and GarageMenu scales its stat texts
        /// by them.
        /// </summary>
        [System.Serializable]
        public class UpgradesData
        {
            [SerializeField] public int engine;
            [SerializeField] public int brakes;
            [SerializeField] public int tires;
        }

        [System.Serializable]
        public class LevelSettings
        {
            /// <summary>
            /// This is the only field loadContainer keeps from the save; the others are overwritten
            /// from the asset.
            /// </summary>
            [SerializeField] public LevelState state;
            [SerializeField] public bool night;
            [SerializeField] public bool enableCrashes;
            [SerializeField] public int crashCount;
            [SerializeField] public bool loadLogs;
            [SerializeField] public int logsCount;
            [SerializeField] public bool enableCargo;
            [SerializeField] public CargoType cargoType;
            [SerializeField] public int startPointNum;
            [SerializeField] public int finishPointNum;
            [SerializeField] public int bonus;
            [SerializeField] public int timeLimit;
            [SerializeField] public int[] checkPoints;
            [SerializeField] public string tutorial;

            [SerializeField]
            public enum CargoType
            {
                LOGS = 0,
                BARRELS = 1,
                LOGSNOFULL = 2,
            }

            [SerializeField]
            public enum LevelState
            {
                Close = 0,
                Open = 1,
                Clear = 2,
            }
        }

        [System.Serializable]
        public class GameDataObject
        {
            public bool firstRun;
            public int currentLevel;
            public int currentCar;
            public int userCash;
            public ControlTypes controlType;
            public UpgradesData[] upgradesData;
            public LevelSettings[] levelSettings;

            /// <summary>
            /// gameMode and the two tutorial arrays are accepted but not stored, so the serialized
            /// file never holds them.
            /// </summary>
            public GameDataObject(bool firstRun, int currentLevel, int currentCar, int userCash, GameModes gameMode, ControlTypes controlType, UpgradesData[] upgData, string[] gameTutorialMessages, string[] freerideTutorialMessages, LevelSettings[] levelSettings)
            {
                this.firstRun = firstRun;
                this.currentLevel = currentLevel;
                this.currentCar = currentCar;
                this.userCash = userCash;
                this.levelSettings = levelSettings;
                this.controlType = controlType;
                upgradesData = upgData;
            }
        }

        [SerializeField]
        public enum ControlTypes
        {
            WHEEL = 0,
            ARROW = 1,
            GYRO = 2,
        }

        [SerializeField]
        public enum GameModes
        {
            CAREER = 0,
            FREERIDE = 1,
        }

        #endregion
    }
}
