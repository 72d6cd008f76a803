/*
 * Builds the game's scene under the root "Scene" and fills every manager's and UI element's
 * fields, switching the root on only after all of them are set. Small helpers create children,
 * hide objects, and make labels and buttons with their listeners. DataMaster's data is read from
 * GameData.json by LoadData. Buttons often get several listeners, which run in the order given,
 * and every screen starts inactive for the managers to show. The object named UI and its
 * children's names are what Host.Screen reads back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using Assets.Source.Animations;
using Assets.Source.Audio;
using Assets.Source.DataControl.Base;
using Assets.Source.DataControl.GameData;
using Assets.Source.DataControl.Master;
using Assets.Source.Masters;
using Assets.Source.Misc;
using Assets.Source.Obstacles;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds the game's scene in code, as Unity would load it: every object and inspector field under
/// an inactive root, which is then switched on. No game logic lives here.
/// </summary>
public static class Scene
{
    /// <summary>
    /// RectTransform is passed to the GameObject constructor so the object is created with it;
    /// other components are added afterwards in the order given, e.g. Button before ButtonMovement
    /// in Btn.
    /// </summary>
    static GameObject Obj(string name, GameObject parent, params Type[] types)
    {
        var go = new GameObject(name, types.Where(t => t == typeof(RectTransform)).ToArray());
        // Parenting right away puts every object under the inactive root.
        go.transform.parent = parent.transform;
        foreach (Type t in types.Where(t => t != typeof(RectTransform)))
            go.AddComponent(t);
        return go;
    }

    static T Add<T>(string name, GameObject parent) where T : Component
    {
        // GetComponent finds the component that Obj has just added.
        return Obj(name, parent, typeof(T)).GetComponent<T>();
    }

    /// <summary>
    /// Returns its argument, so hiding can wrap creation inline, as in Off(Obj(...)).
    /// </summary>
    static GameObject Off(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    static Text Label(string name, GameObject parent, string text = "")
    {
        // The text defaults to empty, and Host.Screen leaves out such labels until a script fills
        // them.
        var t = Add<Text>(name, parent);
        t.text = text;
        return t;
    }

    static Button Btn(string name, GameObject parent, params UnityAction[] onClick)
    {
        var b = Obj(name, parent, typeof(Button), typeof(ButtonMovement)).GetComponent<Button>();
        // Listeners run in this order, e.g. for Career: ClickButtonCareer, hide the mode menu,
        // show the garage.
        foreach (UnityAction a in onClick)
            b.onClick.AddListener(a);
        return b;
    }

    static GameObject Place(GameObject go, float x, float y, float z, string tag = null)
    {
        go.transform.position = new Vector3(x, y, z);
        // A null tag leaves the object's tag as it is.
        if (tag != null)
            go.tag = tag;
        return go;
    }

    /// <summary>
    /// The DataContainer asset, read from its data file.
    /// </summary>
    public static DataContainer LoadData()
    {
        // The path is taken from the executable's folder, not the working directory; a missing
        // file throws here.
        string json = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Assets", "Data", "GameData.json"));
        // System.Text.Json skips fields unless IncludeFields is set. The converter reads enums
        // from their names as well as from numbers.
        var options = new JsonSerializerOptions { IncludeFields = true, Converters = { new JsonStringEnumConverter() } };
        return JsonSerializer.Deserialize<DataContainer>(json, options);
    }

    public static GameObject Build()
    {
        var root = new GameObject("Scene");
        root.SetActive(false);

        // Managers.
        var managers = Obj("Managers", root);
        // DataMaster is given one data container, the one read from the file.
        managers.AddComponent<DataMaster>().dataContainers = new BaseDataContainer[] { LoadData() };
        var gm = managers.AddComponent<GameMaster>();
        var ui = managers.AddComponent<UIMaster>();
        var menu = managers.AddComponent<MenuMaster>();
        var rescue = managers.AddComponent<RescueMaster>();
        var day = managers.AddComponent<DayTimeMaster>();
        var audio = managers.AddComponent<AudioMaster>();
        // This is the first AudioSource on the managers object, so GetComponent<AudioSource> there
        // returns it rather than the two added later.
        managers.AddComponent<AudioSource>();
        var freeRide = managers.AddComponent<kostilFreeRide>();
        menu.adMobMan = managers.AddComponent<AdMobOn>();
        audio.menuBGClip = new AudioClip { name = "menu music" };
        audio.levelBGClip = new AudioClip { name = "level music" };
        audio.basesAudios = new AudioSource[0];

        // Cameras: the game camera is the main one until the first screen is shown.
        menu.menuCamera = Add<Camera>("MenuCamera", root);
        // The MainCamera tag is the one Unity's Camera.main looks up.
        var gameCam = Obj("GameCamera", root, typeof(Camera), typeof(RCCCarCamera), typeof(RCCCamManager), typeof(kostilCamera), typeof(CullDistances));
        gameCam.tag = "MainCamera";
        menu.gameCamera = gameCam.GetComponent<Camera>();
        gameCam.GetComponent<kostilCamera>().CarCamera = gameCam.GetComponent<RCCCarCamera>();
        // 32 entries, one per layer, all set to 300.
        gameCam.GetComponent<CullDistances>().distances = Enumerable.Repeat(300f, 32).ToArray();
        gm.GameCameraGameObject = gameCam;
        menu.garageCamera = Add<Camera>("GarageCamera", root);
        Off(menu.garageCamera.gameObject);

        // Trucks.
        var trucks = Obj("Trucks", root);
        // Every truck array here has six slots indexed by truck number, matching the six engine
        // and brake values and the loop below.
        gm.CarGameObjects = new GameObject[6];
        gm.CarExplosGameObjects = new GameObject[6];
        gm.UpCamerTransform = new Transform[6];
        gm.WheelCamerTransform = new Transform[6];
        gm.CabinaCamerTransform = new Transform[6];
        gm.HeadLightsesCar = new HeadLights[6];
        gm.EngineFloats = new float[] { 3000f, 3500f, 4000f, 4500f, 5000f, 6000f };
        gm.BreaksFloats = new float[] { 5000f, 5500f, 6000f, 6500f, 7000f, 8000f };
        for (int i = 0; i < 6; i++)
        {
            // Each truck is placed at the origin, tagged Player and left inactive. Its Bed child
            // carries the CargoCollider that Log checks to count a log in the bed.
            var truck = Off(Place(Obj("Truck" + i, trucks, typeof(Rigidbody), typeof(RCCCarControllerV2), typeof(HeadLights),
                typeof(Manipulator), typeof(kostilBody), typeof(Collider), typeof(CrashCollider)), 0f, 0f, 0f, "Player"));
            Obj("Bed", truck, typeof(Collider), typeof(CargoCollider));
            // Manipulator reads arm in Awake, so the arm must exist before the truck is switched
            // on.
            truck.GetComponent<Manipulator>().arm = Obj("CraneArm", truck).transform;
            truck.GetComponent<kostilBody>().SelfRigidbody = truck.GetComponent<Rigidbody>();
            gm.HeadLightsesCar[i] = truck.GetComponent<HeadLights>();
            gm.HeadLightsesCar[i].lights = new[] { Add<Light>("HeadLightL", truck), Add<Light>("HeadLightR", truck) };
            foreach (Light l in gm.HeadLightsesCar[i].lights)
                l.enabled = false;
            gm.UpCamerTransform[i] = Obj("UpCam", truck).transform;
            gm.WheelCamerTransform[i] = Obj("WheelCam", truck).transform;
            gm.CabinaCamerTransform[i] = Obj("CabinCam", truck).transform;
            gm.CarGameObjects[i] = truck;
            // Explosions are siblings under Trucks, not children of their trucks.
            gm.CarExplosGameObjects[i] = Off(Obj("Explosion" + i, trucks));
        }
        // Truck 0 is the starting truck.
        gm.playerCarGO = gm.CarGameObjects[0];
        gm.explosionGO = gm.CarExplosGameObjects[0];
        gm.MudAudioSource = managers.AddComponent<AudioSource>();
        gm.SplashAudioSource = managers.AddComponent<AudioSource>();

        // The world: spawn points with their arrows, checkpoints, rescue point, snow, lights.
        var world = Obj("World", root);
        gm.spawnPoints = new Transform[8];
        for (int i = 0; i < 8; i++)
        {
            // Spawn i sits at x = 100 × (i + 1), so Spawn1 is at 100 and Spawn8 at 800, turned 90°
            // about y.
            var spawn = Place(Obj("Spawn" + (i + 1), world, typeof(Collider)), 100f * (i + 1), 0f, 0f);
            spawn.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
            // The arrow is the spawn's only child, so it is child 0, which FinishContainer.Awake
            // takes as its arrow and switches on.
            Off(Place(Obj("Arrow" + (i + 1), spawn), 100f * (i + 1), 5f, 0f));
            gm.spawnPoints[i] = spawn.transform;
        }
        gm.checkPoints = new CheckPoint[4];
        for (int i = 0; i < 4; i++)
        {
            // CheckPoint i sits at x = 50 + 100i, z = 20: CheckPoint1 at 50 and CheckPoint4 at
            // 350, between the spawn points. ind is one-based.
            gm.checkPoints[i] = Place(Off(Obj("CheckPoint" + (i + 1), world, typeof(Collider), typeof(CheckPoint))), 50f + 100f * i, 0f, 20f).GetComponent<CheckPoint>();
            gm.checkPoints[i].ind = i + 1;
        }
        ui.rescueCP = Obj("RescueCP", world, typeof(Collider), typeof(RescueCheckPoint));
        Obj("SnowZone", world, typeof(Collider), typeof(SnowTrigger));
        Obj("Ground", world, typeof(Collider));
        day.directLight = Add<Light>("DayLight", world);
        day.nightLights = Off(Obj("NightLights", world));
        day.cam = menu.gameCamera;
        var levelObjects = Obj("LevelObjects", world, typeof(SetObjActiveOnLevel)).GetComponent<SetObjActiveOnLevel>();
        levelObjects.setActiveObj = new[] { Obj("Level1Objects", world), Obj("Level2Objects", world), Obj("Level3Objects", world) };
        // This array lines up with the three level groups above, and only the third entry lists an
        // object.
        levelObjects.setInactiveObj = new[]
        {
            new SetObjActiveOnLevel.InactiveObjects { objects = new GameObject[0] },
            new SetObjActiveOnLevel.InactiveObjects { objects = new GameObject[0] },
            new SetObjActiveOnLevel.InactiveObjects { objects = new[] { Obj("Roadblock", world) } },
        };
        ui.setActInact = levelObjects;
        Add<MinimapMaster>("Minimap", world).carPoint = Obj("MinimapMarker", world).transform;

        // Prefabs, kept under an inactive holder as assets are.
        var prefabs = Off(Obj("Prefabs", root));
        gm.cargoPrefabs = new[] { "CargoLogs", "CargoBarrels", "CargoLogsPart" }.Select(n => Place(Obj(n, prefabs, typeof(Collider)), 0f, 0f, 0f, "Cargo")).ToArray();
        gm.logsPrefab = Place(Obj("LogPile", prefabs), 300f, 0f, 10f);
        for (int i = 1; i <= 3; i++)
            Place(Obj("Log" + i, gm.logsPrefab, typeof(Collider), typeof(Log)), 300f + i, 0f, 10f, "Cargo");

        // Screens.
        var canvas = Obj("UI", root);
        menu.UIStartMenu = Off(Obj("StartMenu", canvas));
        Btn("Play", menu.UIStartMenu, ui.OpenLevelsMenu);
        var link = Obj("LinkHolder", menu.UIStartMenu, typeof(OpenUrl)).GetComponent<OpenUrl>();
        link.link = "https://example.com/more-games";
        // The Link button calls OpenLink on the holder made just above.
        Btn("Link", menu.UIStartMenu, link.OpenLink);
        ui.startMenuCar = Obj("StartMenuCar", menu.UIStartMenu);
        menu.UILevelsMenu = Off(Obj("LevelsMenu", canvas));

        var garageGO = Off(Obj("Garage", canvas));
        // The component is added to an already inactive object, so it stays dormant until the
        // garage is shown.
        var garage = garageGO.AddComponent<GarageMenu>();
        menu.ChangeModeMenu = Off(Obj("ModeMenu", canvas));
        Btn("Career", menu.ChangeModeMenu, freeRide.ClickButtonCareer, () => menu.ChangeModeMenu.SetActive(false), () => garageGO.SetActive(true));
        Btn("FreeRide", menu.ChangeModeMenu, freeRide.ClickButtonFree, () => menu.ChangeModeMenu.SetActive(false), () => garageGO.SetActive(true));

        var money = Obj("Money", garageGO, typeof(Text), typeof(MoneyCounter));
        // MoneyCounter and GarageMenu write to the same Text.
        garage.MoneyText = money.GetComponent<MoneyCounter>().moneyText = money.GetComponent<Text>();
        garage.EngineText = Label("Speed", garageGO);
        garage.BreaksText = Label("Brakes", garageGO);
        garage.TiresText = Label("Tires", garageGO);
        garage.LeftButton = Btn("Left", garageGO, () => garage.ClickButtonArrow(0));
        garage.RightButton = Btn("Right", garageGO, () => garage.ClickButtonArrow(1));
        // The Cost label is a child of the Buy button, and Host.Screen still lists it under Garage
        // because it searches children recursively.
        garage.CostText = Label("Cost", Btn("Buy", garageGO, garage.ClickButtonBuy).gameObject);
        garage.CoinSpriteImage = Add<Image>("Coin", garageGO);
        Btn("Cheat", garageGO, garage.ClickButtonCheat);
        garage.CameraGameObject = menu.garageCamera.gameObject;
        // The six garage trucks line up with the speed, K and cost lists by index, e.g.
        // GarageTruck5 has speed 140, K 8 and cost 40000. Truck 0 costs 0.
        garage.CarList = Enumerable.Range(0, 6).Select(i => Obj("GarageTruck" + i, garageGO)).ToList();
        garage.SpeedList = new List<float> { 80f, 90f, 100f, 110f, 120f, 140f };
        garage.KList = new List<float> { 2f, 3f, 4f, 5f, 6f, 8f };
        garage.CostList = new List<int> { 0, 2000, 5000, 10000, 20000, 40000 };
        var upgradeGO = Off(Obj("UpgradePanel", garageGO));
        var upgrades = upgradeGO.AddComponent<UpgradeMaster>();
        Btn("Upgrades", garageGO, () => upgradeGO.SetActive(true));
        Btn("UpgradesClose", upgradeGO, () => upgradeGO.SetActive(false));
        // Six prices, one more than the five possible increases.
        upgrades.prices = new[] { 0, 300, 600, 1000, 1500, 2500 };
        upgrades.engineBtn = Btn("EngineUp", upgradeGO, upgrades.UpgradeEngine);
        upgrades.enginePriceText = Label("EnginePrice", upgrades.engineBtn.gameObject);
        upgrades.engineLevelText = Label("EngineLevel", upgradeGO);
        upgrades.brakesBtn = Btn("BrakesUp", upgradeGO, upgrades.UpgradeBrakes);
        upgrades.brakesPriceText = Label("BrakesPrice", upgrades.brakesBtn.gameObject);
        upgrades.brakesLevelText = Label("BrakesLevel", upgradeGO);
        upgrades.tiresBtn = Btn("TiresUp", upgradeGO, upgrades.UpgradeTires);
        upgrades.tiresPriceText = Label("TiresPrice", upgrades.tiresBtn.gameObject);
        upgrades.tiresLevelText = Label("TiresLevel", upgradeGO);

        ui.chooseSteeringScreen = Off(Obj("SteeringScreen", canvas));
        // The lambda reads kostilUIcloseWindow at click time, so it can be assigned below. Each
        // steering button sets the controls, shows the close window, then calls ClickButtonBuy.
        Btn("Wheel", ui.chooseSteeringScreen, ui.ControlsDriveWheel, () => ui.kostilUIcloseWindow.SetActive(true), garage.ClickButtonBuy);
        Btn("Arrows", ui.chooseSteeringScreen, ui.ControlsArrows, () => ui.kostilUIcloseWindow.SetActive(true), garage.ClickButtonBuy);
        Btn("Gyro", ui.chooseSteeringScreen, ui.ControlsGyro, () => ui.kostilUIcloseWindow.SetActive(true), garage.ClickButtonBuy);
        ui.kostilUIcloseWindow = Off(Obj("CloseWindow", canvas, typeof(ClickKostil)));
        // Clicking the close window hides both the steering screen and itself.
        var closeWindow = ui.kostilUIcloseWindow.AddComponent<Button>().onClick;
        closeWindow.AddListener(() => ui.chooseSteeringScreen.SetActive(false));
        closeWindow.AddListener(() => ui.kostilUIcloseWindow.SetActive(false));

        menu.tutorial = Add<Tutorial>("Tutorial", canvas);
        // The tutorial is hidden only after Add has created it, then its label is filled in.
        Off(menu.tutorial.gameObject);
        menu.tutorial.messageText = Label("Message", menu.tutorial.gameObject);
        ui.tutorCanvas = menu.tutorial;
        Btn("Close", menu.tutorial.gameObject, ui.CloseTutorial);
        menu.loadingScreen = Off(Obj("Loading", canvas));
        Label("LoadingText", menu.loadingScreen, "Loading...");

        // The game screen.
        var game = menu.UIGame = Off(Obj("Game", canvas, typeof(DriveMode)));
        Btn("Pause", game, ui.PauseOn);
        Btn("Map", game, ui.MapBtn);
        // Both buttons of each on/off pair call the same toggle, and the "On" one starts hidden.
        ui.lowOffButton = Btn("LowGearOff", game, ui.LowGear).gameObject;
        ui.lowOnButton = Off(Btn("LowGearOn", game, ui.LowGear).gameObject);
        ui.diffLockOffButton = Btn("DiffLockOff", game, ui.DiffLock).gameObject;
        ui.diffLockOnButton = Off(Btn("DiffLockOn", game, ui.DiffLock).gameObject);
        // The Gearbox and Light buttons get no listeners here.
        ui.gearBoxButton = Btn("Gearbox", game);
        ui.gearBoxScrollbar = Add<Scrollbar>("GearboxScroll", game);
        gm.LightButtonGameObject = Btn("Light", game);
        ui.timerTexts = new[] { Label("Timer", Obj("TimerPanel", game)) };
        ui.crashCounter = Label("Crashes", Obj("CrashPanel", game));
        ui.countDown = Off(Label("CountDown", game).gameObject);
        // The cast works because Obj created this object with a RectTransform.
        ui.steeringWheel = Obj("SteeringWheel", game, typeof(RectTransform)).transform as RectTransform;
        ui.arrows = new[] { Obj("SteerLeft", game, typeof(RCCUIController)), Obj("SteerRight", game, typeof(RCCUIController)) };
        // The inputs keep the order SteerLeft, SteerRight, Gas, Brake.
        ui.inputs = ui.arrows.Select(a => a.GetComponent<RCCUIController>())
            .Concat(new[] { Add<RCCUIController>("Gas", game), Add<RCCUIController>("Brake", game) }).ToArray();
        var cash = Obj("Cash", game, typeof(Text), typeof(MoneyCounter));
        cash.GetComponent<MoneyCounter>().moneyText = cash.GetComponent<Text>();
        // One crane screen is stored in three fields, on MenuMaster and UIMaster.
        var crane = menu.UIGameCrane = ui.CraneUI = Off(Obj("CraneScreen", canvas, typeof(CraneMode)));
        // The Crane and Drive buttons swap between the game and crane screens.
        ui.craneButton = Btn("Crane", game, () => crane.SetActive(true), () => game.SetActive(false)).gameObject;
        Btn("Drive", crane, () => crane.SetActive(false), () => game.SetActive(true));
        ui.rescueBtn = Btn("Rescue", game, rescue.ShowPopup).gameObject;
        rescue.rescuePopup = Off(Obj("RescuePopup", canvas));
        rescue.rescuePriceText = Label("RescuePrice", rescue.rescuePopup);
        rescue.callButton = Btn("Call", rescue.rescuePopup, rescue.CallBtnClick);
        Btn("Cancel", rescue.rescuePopup, rescue.CancelBtnClick);

        // Results and pause.
        menu.pauseScreen = Off(Obj("PauseScreen", canvas));
        Btn("Resume", menu.pauseScreen, ui.PauseOff);
        Btn("Restart", menu.pauseScreen, ui.Restart);
        Btn("MainMenu", menu.pauseScreen, ui.ToMainMenu);
        menu.winScreen = Off(Obj("WinScreen", canvas));
        ui.bonusText = Label("Bonus", menu.winScreen);
        ui.nextLevelButton = Btn("NextLevel", menu.winScreen, ui.NextLevel);
        Btn("WinRestart", menu.winScreen, ui.Restart);
        Btn("WinMainMenu", menu.winScreen, ui.ToMainMenu);
        menu.loseScreen = Off(Obj("LoseScreen", canvas));
        Btn("LoseRestart", menu.loseScreen, ui.Restart);
        Btn("LoseMainMenu", menu.loseScreen, ui.ToMainMenu);

        // Everything is switched on at once, only after all fields and listeners are set.
        root.SetActive(true);
        return root;
    }
}
