/*
 * Switches screens in response to game-state changes. While enabled it subscribes to
 * GameMaster.onGameStateChange, and for each state it shows one screen, adjusts timeScale, audio
 * or tutorial text, or hands off to UIMaster and GameMaster to start a level. ShowScreen hides
 * every known screen, activates the chosen one, then picks the menu or game camera and starts or
 * stops the base audio loops to match. The ad states show the loading screen while a coroutine
 * waits for an interstitial, then move on to the next state. Start enters StartMenu after
 * recreating the audio sources, which relies on OnEnable having already subscribed.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Source.Audio;
using Assets.Source.DataControl.GameData;
using Assets.Source.Masters;
using Assets.Source.Utilities;
using UnityEngine;
using UnityEngine.UI;

public class MenuMaster : MonoBehaviour, IMessaging, ISingleton
{
    public static MenuMaster instance;

    public GameObject UIGame;
    public GameObject UIGameCrane;
    public GameObject UIStartMenu;
    public GameObject UILevelsMenu;
    public GameObject ChangeModeMenu;
    public Tutorial tutorial;
    public GameObject pauseScreen;
    public GameObject winScreen;
    public GameObject loseScreen;
    public GameObject loadingScreen;
    public AdMobOn adMobMan;

    [Header("Cameras")]
    public Camera menuCamera;
    public Camera gameCamera;
    public Camera garageCamera;

    /// <summary>
    /// Cleared when a level starts and set once WaitForAd finishes.
    /// </summary>
    bool adShowed = false;

    /// <summary>
    /// Start runs after OnEnable has subscribed, so this StartMenu change reaches GameStateChanged.
    /// </summary>
    void Start()
    {
        AudioMaster.instance.RecreateSources();
        GameMaster.instance.ChangeGameState(GameMaster.GameState.StartMenu);
    }

    void Awake()
    {
        // Plain assignment, unlike singleton(), so the last MenuMaster to wake becomes instance.
        instance = this;
    }

    void GameStateChanged(object val)
    {
        // The event payload is the GameState boxed as object.
        GameMaster.GameState state = (GameMaster.GameState)val;
        switch (state)
        {
            case GameMaster.GameState.StartMenu:
                ShowScreen(UIStartMenu);
                break;
            case GameMaster.GameState.LevelsMenu:
                // A missing FirstRun key means the levels menu has never been reached. The key is
                // written now, and the branch below resets all data and flags the controls setup
                // and main tutorial. Both branches then show ChangeModeMenu.
                if (!PlayerPrefs.HasKey("FirstRun"))
                {
                    DataContainer.instance.firstRun = true;
                    PlayerPrefs.SetInt("FirstRun", 0);
                }
                else
                {
                    DataContainer.instance.firstRun = false;
                }
                
                if(DataContainer.instance.firstRun)
                {
                    DataContainer.instance.showControlsSetup = true;
                    DataContainer.instance.showMainTutorial = true;
                    DataContainer.instance.firstRun = false;

                    DataContainer.instance.resetAllToInitialValues();
                    
                    ShowScreen(ChangeModeMenu);
                } 
                else
                {
                    ShowScreen(ChangeModeMenu);
                }
                break;
            case GameMaster.GameState.Play:
                ShowScreen(UIGame);
                break;
            case GameMaster.GameState.StartLevel:
                adShowed = false;
                UIMaster.instance.StartGame();
                GameMaster.instance.StartGame();
                break;
            case GameMaster.GameState.LevelTutorial:
                // On the first pass the main tutorial is shown with LevelTutorial as its
                // nextState, so closing it re-enters this case with showMainTutorial now false.
                // The switch to GameTutorial has no case here, so the screen is shown directly
                // below.
                if(DataContainer.instance.showMainTutorial)
                {
                    GameMaster.instance.ChangeGameState(GameMaster.GameState.GameTutorial);
                    tutorial.nextState = GameMaster.GameState.LevelTutorial;
                    tutorial.UpdateTutorText(DataContainer.instance.gameTutorialMessages);
                    ShowScreen(tutorial.gameObject);

                    DataContainer.instance.showMainTutorial = false;
                    UIGame.SetActive(true);
                }
                else
                {
                    // Career mode uses the single tutorial string from the current level's
                    // settings, while freeride uses the shared freeride messages.
                    if (DataContainer.instance.gameMode == DataContainer.GameModes.CAREER)
                    {
                        string[] tut = new string[] { DataContainer.instance.levelSettings[DataContainer.instance.currentLevel].tutorial };
                        UIMaster.instance.tutorCanvas.UpdateTutorText(tut);
                    }
                    else
                    {
                        UIMaster.instance.tutorCanvas.UpdateTutorText(DataContainer.instance.freerideTutorialMessages);
                    }
                    
                    tutorial.nextState = GameMaster.GameState.StartLevel;
                    ShowScreen(tutorial.gameObject);

                    UIGame.SetActive(true);
                }
                break;
            // Win and Lose freeze time, and PauseOff and the ad states set it back to 1.
            case GameMaster.GameState.Win:
                Time.timeScale = 0;
                AudioMaster.instance.PlayLevelComplete();
                ShowScreen(winScreen);
                break;
            case GameMaster.GameState.Lose:
                Time.timeScale = 0;
                ShowScreen(loseScreen);
                AudioMaster.instance.PlayLevelFailed();
                break;
            // Time resumes first so WaitForSeconds in WaitForAd can advance. The flag then asks
            // the ad manager for an interstitial, and the restart continues to StartLevel.
            case GameMaster.GameState.ShowAd:
                ShowScreen(loadingScreen);
                Time.timeScale = 1;
                adMobMan.showInterstitialAd = true;
                StartCoroutine(WaitForAd(GameMaster.GameState.StartLevel));
                break;
            // Same as ShowAd, but it continues to LevelTutorial, the route UIMaster.NextLevel
            // takes.
            case GameMaster.GameState.ShowAdStart:
                ShowScreen(loadingScreen);
                Time.timeScale = 1;
                adMobMan.showInterstitialAd = true;
                StartCoroutine(WaitForAd(GameMaster.GameState.LevelTutorial));
                break;
            case GameMaster.GameState.Pause:
                ShowScreen(pauseScreen);
                break;
        }
    }

    /// <summary>
    /// Polls every half second for up to showAdTimeout seconds and leaves early once
    /// interstitialLoaded is set. With showAdTimeout 5 it checks 10 times, about 5 s. The flag is
    /// cleared first so a load from an earlier ad doesn't end the wait at once, and the next state
    /// is applied whether or not an ad loaded.
    /// </summary>
    IEnumerator WaitForAd(GameMaster.GameState nextScreen)
    {
        adMobMan.interstitialLoaded = false;

        for (int i=0; i < adMobMan.showAdTimeout * 2; i++)
        {

            yield return new WaitForSeconds(0.5f);
            if (adMobMan.interstitialLoaded)
            {

                break;
            }
                
        }
        adShowed = true;
        GameMaster.instance.ChangeGameState(nextScreen);
    }

    /// <summary>
    /// Every screen is hidden before the chosen one is shown, so the chosen one is the only one of
    /// these left active.
    /// </summary>
    public void ShowScreen(GameObject screen)
    {
        UIGame.SetActive(false);
        UIGameCrane.SetActive(false);
        UIStartMenu.SetActive(false);
        UILevelsMenu.SetActive(false);
        tutorial.gameObject.SetActive(false);
        pauseScreen.SetActive(false);
        winScreen.SetActive(false);
        loseScreen.SetActive(false);
        loadingScreen.SetActive(false);
        ChangeModeMenu.SetActive(false);

        screen.SetActive(true);

        // Menu-type screens use the menu camera, and all others, including win, lose, pause and
        // loading, use the game camera. The MainCamera tag moves with the active camera so that
        // Camera.main below finds it.
        if (screen == UIStartMenu || screen == UILevelsMenu || screen == tutorial.gameObject || screen == ChangeModeMenu)
        {
            menuCamera.gameObject.SetActive(true);
            menuCamera.tag = "MainCamera";
            gameCamera.gameObject.SetActive(false);
            gameCamera.tag = "Untagged";
        }
        else
        {
            menuCamera.gameObject.SetActive(false);
            menuCamera.tag = "Untagged";
            gameCamera.gameObject.SetActive(true);
            gameCamera.tag = "MainCamera";
        }

        // Base loops stop on menu, tutorial and result screens. On game, pause and loading screens
        // they restart and levelResultSource is stopped.
        if (screen == UIStartMenu || screen == UILevelsMenu || screen == winScreen || screen == loseScreen || screen == tutorial.gameObject || screen == ChangeModeMenu)
        {
            if (AudioMaster.instance.basesAudios.Length > 0)
            {
                foreach (var item in AudioMaster.instance.basesAudios)
                {
                    item.Stop();
                }
            }
        }
        else
        {
            if (AudioMaster.instance.basesAudios.Length > 0)
            {
                AudioMaster.instance.levelResultSource.Stop();

                foreach (var item in AudioMaster.instance.basesAudios)
                {
                    item.Play();
                }
            }
        }

        // If the camera now tagged MainCamera has no AudioSource, the audio sources are rebuilt.
        if (!Camera.main.GetComponent<AudioSource>())
        {
            AudioMaster.instance.RecreateSources();
        }

        // Result screens also stop the background music, after the base loops have been handled.
        if (screen == winScreen || screen == loseScreen)
        {
            AudioMaster.instance.BGSource.Stop();
        }
    }

    public void OnEnable()
    {
        subscribe();
    }

    public void OnDisable()
    {
        unsubscribe();
    }

    /// <summary>
    /// Paired with unsubscribe in OnDisable, so a disabled or destroyed MenuMaster isn't left
    /// attached to the static event.
    /// </summary>
    public void subscribe()
    {
        GameMaster.onGameStateChange += GameStateChanged;
    }

    public void unsubscribe()
    {
        GameMaster.onGameStateChange -= GameStateChanged;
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
