using System.IO;
using System.Linq;
using Assets.Source.Animations;
using Assets.Source.Audio;
using Assets.Source.DataControl.GameData;
using Assets.Source.Masters;
using Assets.Source.Missions;
using Assets.Source.Obstacles;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using LevelState = Assets.Source.DataControl.GameData.DataContainer.LevelSettings.LevelState;

/// <summary>
/// One test for each job of shared/jobs.md, played as a player plays it.
/// </summary>
public class JobTests : GameTest
{
    static GameObject Active(string name) { return Host.Find(name); }

    [Fact]
    public void Job01_StartShowsTheMenuWithMenuMusicAndWritesASave()
    {
        Assert.StartsWith("== StartMenu ==", host.Screen());
        Assert.True(File.Exists(Path.Combine(dir, "GameData.dat")));
        Assert.Equal("menu music", AudioMaster.instance.BGSource.clip.name);
        Assert.True(AudioMaster.instance.BGSource.isPlaying);
    }

    [Fact]
    public void Job02_PlayOpensTheModeMenuAndOnlyTheFirstVisitResetsProgress()
    {
        Data.userCash = 999;
        Data.levelSettings[1].state = LevelState.Open;
        Assert.StartsWith("== ModeMenu ==", Do("click Play"));
        Assert.Equal(0, Data.userCash);
        Assert.Equal(new[] { LevelState.Open, LevelState.Close, LevelState.Close }, Data.levelSettings.Select(l => l.state));

        Data.userCash = 999;
        RestartGame();
        Do("click Play");
        Assert.Equal(999, Data.userCash);
    }

    [Fact]
    public void Job03_GarageBrowsesBuysAndStarts()
    {
        string screen = Do("click Play", "click Career");
        Assert.Contains("Speed: SPEED: 80", screen);
        Assert.Contains("Cost: GO", screen);
        Assert.Contains("[Left (disabled)]", screen);
        screen = Do("click Right", "click Buy");
        Assert.Contains("Cost: 2000", screen);
        Assert.Contains("Brakes: BREAKS: 3", screen);
        Assert.Contains("Money: 0", screen);
        Assert.Contains("Money: 10000", Do("click Cheat"));
        screen = Do("click Buy");
        Assert.Contains("Money: 8000", screen);
        Assert.Contains("Cost: GO", screen);
        Assert.Equal(1, Data.currentCar);
        Assert.Contains("[Right (disabled)]", Do("click Right", "click Right", "click Right", "click Right"));
        Assert.StartsWith("== SteeringScreen ==", Do("click Left", "click Left", "click Left", "click Left", "click Buy"));
    }

    [Fact]
    public void Job04_UpgradesAreBoughtAndChangeTheTruckAtTheNextStart()
    {
        string screen = Do("click Play", "click Career", "click Upgrades");
        Assert.Contains("[EngineUp (disabled)]", screen);
        screen = Do("click UpgradesClose", "click Cheat", "click Upgrades", "click EngineUp", "click BrakesUp", "click TiresUp");
        Assert.Contains("EngineLevel: LEVEL 2", screen);
        Assert.Contains("EnginePrice: 600", screen);
        Assert.Equal(10000 - 900, Data.userCash);
        Data.userCash = 100000;
        screen = Do("click EngineUp", "click EngineUp", "click EngineUp", "click EngineUp", "click UpgradesClose", "click Upgrades");
        Assert.Contains("EngineLevel: LEVEL 5", screen);
        Assert.DoesNotContain("[EngineUp]", screen);
        Assert.Equal(5, Data.upgradesData[0].engine);

        Do("click UpgradesClose");
        Data.upgradesData[0].engine = 1;
        Do("click Left", "click Buy", "click Wheel", "wait 6");
        while (host.Screen().Contains("[Close]"))
            Do("click Close");
        Assert.Equal(3150f, Car.engineTorque);
        Assert.Equal(5250f, Car.brake);
        Assert.Equal(0.91f, Game.grip, 3);
    }

    [Fact]
    public void Job05_TheFirstCareerStartAsksForControlsAndKeepsTheChoice()
    {
        Assert.StartsWith("== SteeringScreen ==", Do("click Play", "click Career", "click Buy"));
        string screen = Do("click Arrows");
        Assert.StartsWith("== Loading ==", screen);
        Assert.DoesNotContain("CloseWindow", screen);
        Assert.Equal(DataContainer.ControlTypes.ARROW, Data.controlType);
        Assert.False(Car.steeringWheelControl);
        Assert.True(UIMaster.instance.arrows[0].activeSelf);

        RestartGame();
        Assert.Equal(DataContainer.ControlTypes.ARROW, Data.controlType);
        Assert.StartsWith("== Loading ==", Do("click Play", "click Career", "click Buy"));
    }

    [Fact]
    public void Job06_CareerStartRunsTutorialsCountdownAndPlacesTheTruck()
    {
        Do("click Play", "click FreeRide", "click Buy", "wait 1", "click Pause", "click MainMenu");
        Assert.StartsWith("== Loading ==", Do("click Career", "click Buy", "click Gyro", "wait 4.5"));
        string screen = Do("wait 1");
        Assert.Contains("Message: Drive your truck", screen);
        Assert.Contains("Message: Use low gear", Do("click Close"));
        Assert.Contains("Message: Pass both checkpoints", Do("click Close", "click Close"));
        screen = Do("click Close");
        Assert.Contains("CountDown: 3", screen);
        Assert.Contains("Timer: 03:00", screen);
        Assert.Contains("Crashes: 0 / 3", screen);
        Assert.DoesNotContain("[Rescue]", screen);
        Assert.Equal(Active("Spawn1").transform.position, Car.transform.position);
        Assert.True(Active("CheckPoint1").activeSelf);
        Assert.Single(Object.FindObjectsOfType<CheckPoint>());
        Assert.Contains("CountDown: GO!", Do("wait 2"));
        Assert.DoesNotContain("CountDown", Do("wait 1"));
        Assert.True(Car.enabled);
    }

    [Fact]
    public void Job07_CheckpointsThenTheFinishWinTheLevel()
    {
        StartCareer();
        string screen = Do("enter Truck CheckPoint1", "enter Truck CheckPoint2", "enter Truck Spawn3");
        Assert.StartsWith("== WinScreen ==", screen);
        Assert.Contains("Bonus: 500", screen);
        Assert.Contains("[NextLevel]", screen);
        var saved = Scene.LoadData();
        saved.loadContainer();
        Assert.Equal(500, saved.userCash);
        Assert.Equal(LevelState.Clear, saved.levelSettings[0].state);
        Assert.Equal(LevelState.Open, saved.levelSettings[1].state);

        Assert.Contains("Message: Bring the barrels", Do("click NextLevel", "wait 6"));
        Assert.Equal(1, Data.currentLevel);
    }

    [Fact]
    public void Job08_TheTimeLimitLosesTheLevel()
    {
        StartCareer();
        Assert.StartsWith("== Game ==", Do("wait 170"));
        Assert.StartsWith("== LoseScreen ==", Do("wait 10"));
        Assert.False(Car.gameObject.activeSelf);
    }

    [Fact]
    public void Job09_CargoIsLoadedAndLosingItLosesTheLevel()
    {
        StartCareer(1);
        GameObject cargo = Active("CargoBarrels(Clone)");
        Assert.Equal(Car.transform.position, cargo.transform.position);
        Assert.StartsWith("== Game ==", Do("exit CargoBarrels(Clone) Bed"));
        Assert.StartsWith("== LoseScreen ==", Do("wait 1"));

        Transform arm = Car.GetComponent<Manipulator>().arm;
        arm.localRotation = Quaternion.Euler(0f, 0f, 45f);
        Do("click LoseRestart", "wait 7");
        Assert.Equal(Vector3.zero, arm.localRotation.eulerAngles);
        Assert.Single(Object.FindObjectsOfType<Collider>(), c => c.gameObject.name == "CargoBarrels(Clone)");
        Assert.StartsWith("== LoseScreen ==", Do("exit CargoBarrels(Clone) Bed", "wait 1"));
    }

    [Fact]
    public void Job10_LoadingTheLevelsLogCountWins()
    {
        StartCareer(2);
        Do("enter Log1 Bed", "enter Log2 Bed", "exit Log2 Bed", "enter Log3 Bed");
        Assert.StartsWith("== Game ==", Do("wait 2"));
        Do("enter Log2 Bed");
        Assert.StartsWith("== WinScreen ==", Do("wait 1.5"));
        Assert.Contains("[NextLevel (disabled)]", host.Screen());
    }

    [Fact]
    public void Job11_FreeRide()
    {
        string screen = StartFreeRide();
        Assert.StartsWith("== Game ==", screen);
        Assert.Contains("[Rescue]", screen);
        Assert.DoesNotContain("Crashes", screen);
        Assert.Equal(Active("Spawn5").transform.position, Car.transform.position);
        Assert.Equal(6, Object.FindObjectsOfType<FinishContainer>().Length);
        Assert.False(Active("Spawn5").GetComponent<FinishContainer>());
        Assert.False(Active("Spawn7").GetComponent<FinishContainer>());
        Assert.True(Active("Arrow1").activeSelf);
        Do("collide Truck Ground", "enter Truck Spawn1");
        Assert.Equal(0, Game.crashCounter);
        Assert.StartsWith("== Game ==", host.Screen());
        Assert.Equal(3, Object.FindObjectsOfType<Log>().Length);

        Do("wait 238");
        Assert.False(MenuMaster.instance.adMobMan.showInterstitialAd);
        Do("wait 3");
        Assert.True(MenuMaster.instance.adMobMan.showInterstitialAd);
        Do("wait 60");
        Assert.Equal(6, Object.FindObjectsOfType<Log>().Length);
    }

    [Fact]
    public void Job12_RescueMovesTheTruckAndLogsBackForItsPrice()
    {
        Do("click Play", "click FreeRide", "click Cheat", "click Buy", "wait 1");
        Assert.Contains("[Call (disabled)]", Do("click Rescue"));
        Assert.Equal(0f, Time.timeScale);
        Assert.StartsWith("== Game ==", Do("click Cancel"));
        Assert.Equal(1f, Time.timeScale);

        Vector3 logStart = Active("Log1").transform.position;
        Do("move Truck 10 2 3", "enter Truck RescueCP", "move Truck 50 -4 9", "move Log1 1 1 1");
        string screen = Do("click Rescue");
        Assert.Contains("RescuePrice: 200", screen);
        Do("click Call");
        Assert.Equal(9800, Data.userCash);
        Assert.Equal(new Vector3(10f, 2f, 3f), Car.transform.position);
        Assert.Equal(logStart, Active("Log1").transform.position);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void Job13_GearboxLowGearDiffLockAndLights()
    {
        StartCareer();
        Do("click Gearbox");
        Assert.True(Car.reverseGear);
        Do("click Gearbox");
        Assert.False(Car.reverseGear);
        Assert.True(Car.automaticGear);

        Car.maxspeed = 90f;
        Assert.Contains("[LowGearOn]", Do("click LowGearOff"));
        Assert.Equal(15f, Car.maxspeed);
        Assert.Equal(5000f, Car.engineTorque);
        Assert.Contains("[LowGearOff]", Do("click LowGearOn"));
        Assert.Equal(90f, Car.maxspeed);
        Assert.Equal(3000f, Car.engineTorque);

        Do("click DiffLockOff");
        Assert.True(Car.diffLock);
        Do("click DiffLockOn");
        Assert.False(Car.diffLock);

        Do("click Light");
        Assert.All(Car.GetComponentsInChildren<Light>(), l => Assert.True(l.enabled));
        Do("click Light");
        Assert.All(Car.GetComponentsInChildren<Light>(), l => Assert.False(l.enabled));
    }

    [Fact]
    public void Job14_PauseResumeRestartMainMenuAndMap()
    {
        StartCareer();
        Assert.StartsWith("== PauseScreen ==", Do("click Pause"));
        Assert.Equal(0f, Time.timeScale);
        Assert.StartsWith("== Game ==", Do("click Resume"));
        Assert.Equal(1f, Time.timeScale);
        Do("click Map");
        Assert.Equal(0f, Time.timeScale);
        Do("click Map");
        Assert.Equal(1f, Time.timeScale);

        Do("move Truck 40 0 0", "click Pause");
        Assert.StartsWith("== Loading ==", Do("click Restart"));
        Assert.Contains("CountDown: 3", Do("wait 5"));
        Assert.Equal(Active("Spawn1").transform.position, Car.transform.position);

        Assert.StartsWith("== ModeMenu ==", Do("click Pause", "click MainMenu"));
        Assert.False(Car.gameObject.activeSelf);
    }

    [Fact]
    public void Job15_DayAndNight()
    {
        StartCareer(2);
        var day = Object.FindObjectsOfType<DayTimeMaster>()[0];
        Assert.True(day.nightLights.activeSelf);
        Assert.Equal(0.2f, day.directLight.intensity);
        Assert.Equal(CameraClearFlags.SolidColor, day.cam.clearFlags);

        Do("click Pause", "click MainMenu", "click FreeRide", "click Buy", "wait 1");
        Assert.Equal(1f, day.directLight.intensity);
        Assert.False(day.nightLights.activeSelf);
        Do("wait 898");
        Assert.False(day.nightLights.activeSelf);
        Do("wait 15");
        Assert.Equal(0.22f, day.directLight.intensity, 3);
        Assert.True(day.nightLights.activeSelf);
        Do("wait 900");
        Assert.Equal(1.38f, day.directLight.intensity, 3);
        Assert.False(day.nightLights.activeSelf);
    }

    [Fact]
    public void Job16_ProgressSurvivesAQuit()
    {
        Do("click Play", "click Career", "click Cheat", "click Right", "click Buy");
        Data.currentLevel = 2;
        Data.upgradesData[1].tires = 3;
        Data.controlType = DataContainer.ControlTypes.GYRO;
        Data.levelSettings[1].state = LevelState.Clear;
        RestartGame();
        Assert.Equal(8000, Data.userCash);
        Assert.Equal(2, Data.currentLevel);
        Assert.Equal(1, Data.currentCar);
        Assert.Equal(3, Data.upgradesData[1].tires);
        Assert.Equal(DataContainer.ControlTypes.GYRO, Data.controlType);
        Assert.Equal(LevelState.Clear, Data.levelSettings[1].state);
        Assert.Contains("Cost: GO", Do("click Play", "click Career"));
    }

    [Fact]
    public void Job17_Hud()
    {
        StartCareer();
        Data.userCash = 1234;
        Game.timer = 125.6f;
        string screen = Do("move Truck 3 2 1", "collide Truck Ground");
        Assert.Contains("Timer: 02:06", screen);
        Assert.Contains("Crashes: 1 / 3", screen);
        Assert.Contains("Cash: 1234", screen);
        Assert.Equal(new Vector3(3f, 12f, 1f), Active("MinimapMarker").transform.position);

        screen = Do("click Pause", "click MainMenu", "click FreeRide", "click Buy", "wait 200");
        Assert.StartsWith("== Game ==", screen);
        Assert.DoesNotContain("Timer", screen);
    }

    [Fact]
    public void Job18_SmallParts()
    {
        var console = System.Console.Out;
        var output = new StringWriter();
        System.Console.SetOut(output);
        Do("click Link");
        System.Console.SetOut(console);
        Assert.Contains("Opening https://example.com/more-games", output.ToString());

        StartCareer();
        Do("enter Truck SnowZone");
        Assert.True(Game.inSnow);
        Do("exit Truck SnowZone");
        Assert.False(Game.inSnow);

        Do("click Crane");
        Assert.True(Car.GetComponent<Rigidbody>().isKinematic);
        Do("click Drive");
        Assert.False(Car.GetComponent<Rigidbody>().isKinematic);

        var button = Active("Pause").GetComponent<ButtonMovement>();
        Vector3 rest = button.transform.position;
        button.OnPointerDown(null);
        Assert.Equal(rest + new Vector3(0f, -3f, 0f), button.transform.position);
        button.OnPointerUp(null);
        Assert.Equal(rest, button.transform.position);

        var camera = Active("GameCamera");
        Assert.Equal(13f, camera.GetComponent<RCCCarCamera>().distance);
        Assert.Equal(7f, camera.GetComponent<RCCCarCamera>().height);
        Assert.Equal(300f, camera.GetComponent<Camera>().layerCullDistances[5]);

        // kostilBody compares velocities two frames apart: 0.4 -> 1.2 is damped once, then
        // 0.36 -> 2.0 twice.
        var body = Car.GetComponent<Rigidbody>();
        Car.gameObject.SetActive(false);
        body.velocity = new Vector3(0.4f, 0f, 0f);
        Car.gameObject.SetActive(true);
        Do("wait 0.02");
        body.velocity = new Vector3(1.2f, 0f, 0f);
        Do("wait 0.04");
        Assert.Equal(0.36f, body.velocity.x, 4);
        body.velocity = new Vector3(2f, 0f, 0f);
        Do("wait 0.04");
        Assert.Equal(0.2916f, body.velocity.x, 4);

        Assert.True(Active("Level1Objects").activeSelf);
        Do("enter Truck CheckPoint1", "enter Truck CheckPoint2", "enter Truck Spawn3", "click NextLevel");
        Assert.True(Active("Level2Objects").activeSelf);
        Assert.False(UIMaster.instance.setActInact.setActiveObj[0].activeSelf);

        RestartGame();
        StartCareer(1);
        Assert.True(UIMaster.instance.setActInact.setActiveObj[1].activeSelf);
    }
}
