/*
 * Drives the garage screen, where the player browses cars, buys them with cash and starts a run.
 * OnEnable reads which of the six cars are owned from PlayerPrefs keys car0 to car5, resetting
 * game data the first time, and shows the current car. The arrows move the index, and
 * showSelectCar refreshes the buttons, the visible model, the price or GO label and the stat
 * texts. It also writes the index back to DataContainer.currentCar. The buy button buys the shown
 * car or, if it is owned, starts freeride or career play.
 */
using Assets.Source.Audio;
using Assets.Source.DataControl.GameData;
using Assets.Source.Masters;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class GarageMenu : MonoBehaviour
{
    private DataContainer ud;

    public Text MoneyText;
    public Text CostText;
    public Text EngineText;
    public Text BreaksText;
    public Text TiresText;
    public Button LeftButton;
    public Button RightButton;
    public Image CoinSpriteImage;
    public GameObject CameraGameObject;
    public List<GameObject> CarList;
    public List<float> SpeedList;
    public List<float> KList;
    public List<int> CostList;

    private int numberCar;
    /// <summary>
    /// Ownership by car index; car 0 is always treated as owned.
    /// </summary>
    private bool[] buyCar;
    /// <summary>
    /// CarList, SpeedList, KList, CostList and upgradesData each need at least this many entries,
    /// because showSelectCar indexes them up to 5.
    /// </summary>
    private int countCar = 6;

    private void OnEnable()
    {
        ud = DataContainer.instance;

        // A missing car0 key marks the first run; it writes the ownership keys and also resets all
        // game data.
        if (!PlayerPrefs.HasKey("car0"))
        {
            PlayerPrefs.SetInt("car0", 1);
            PlayerPrefs.SetInt("car1", 0);
            PlayerPrefs.SetInt("car2", 0);
            PlayerPrefs.SetInt("car3", 0);
            PlayerPrefs.SetInt("car4", 0);
            PlayerPrefs.SetInt("car5", 0);
            DataContainer.instance.resetAllToInitialValues();
        }

        buyCar = new bool[countCar];
        buyCar[0] = true;
        buyCar[1] = PlayerPrefs.GetInt("car1") == 1 ? true : false;
        buyCar[2] = PlayerPrefs.GetInt("car2") == 1 ? true : false;
        buyCar[3] = PlayerPrefs.GetInt("car3") == 1 ? true : false;
        buyCar[4] = PlayerPrefs.GetInt("car4") == 1 ? true : false;
        buyCar[5] = PlayerPrefs.GetInt("car5") == 1 ? true : false;

        // A saved index outside 0 to 5 makes the list lookups in showSelectCar throw.
        numberCar = ud.currentCar;
        

        CameraGameObject.SetActive(true);


        showSelectCar();
    }

    private void OnDisable()
    {
        if(CameraGameObject != null)
        {
            CameraGameObject.SetActive(false);
        }
    }

    public void ClickButtonArrow(int direction)
    {
        // 0 steps left and any other value steps right; showSelectCar disables each arrow at its
        // end, so the index stays within 0 to 5.
        if (direction == 0)
            numberCar--;
        else
            numberCar++;

        showSelectCar();
    }

    private void showSelectCar()
    {
        LeftButton.interactable = numberCar > 0 ? true : false;
        RightButton.interactable = numberCar < (countCar - 1) ? true : false;
        // Browsing alone changes currentCar, even to a car not yet bought.
        ud.currentCar = numberCar;

        foreach (var go in CarList)
        {
            go.SetActive(false);
        }
        CarList[numberCar].SetActive(true);

        MoneyText.text = "" + ud.userCash;

        if (buyCar[numberCar] == false)
        {
            CostText.text = "" + CostList[numberCar];
            CoinSpriteImage.enabled = true;
        }
        else
        {
            CostText.text = "GO     ";
            CoinSpriteImage.enabled = false;
        }

        // Example: base speed 100, K 5 and engine level 2 show 100 + 2 × 5 × 2 = 120. Brakes and
        // tires show (level + 1) × K, so level 0 with K 5 shows 5.
        EngineText.text = "SPEED: " + (SpeedList[numberCar] + (ud.upgradesData[numberCar].engine * KList[numberCar]*2f));
        BreaksText.text = "BREAKS: " + ((ud.upgradesData[numberCar].brakes + 1) * KList[numberCar]);
        TiresText.text = "TIRES " + ((ud.upgradesData[numberCar].tires + 1) * KList[numberCar]);
        
    }

    public void ClickButtonBuy()
    {
        if (buyCar[numberCar] == true)
        {
            // Freeride starts the game directly. Career first loads the level's tutorial, then
            // opens either the controls screen or the start-advert state.
            if(DataContainer.instance.gameMode == DataContainer.GameModes.FREERIDE)
            {
                UIMaster.instance.StartFreeride();
                GameMaster.instance.StartGame();
                gameObject.SetActive(false);
            }
            else if (DataContainer.instance.gameMode == DataContainer.GameModes.CAREER)
            {
                // Uses the current level's tutorial string as a one-item array.
                var tutorText = new string[] { DataContainer.instance.levelSettings[DataContainer.instance.currentLevel].tutorial};
                UIMaster.instance.tutorCanvas.UpdateTutorText(tutorText);

                //Check if settings screen already opened
                if (DataContainer.instance.showControlsSetup)
                {
                    UIMaster.instance.chooseSteeringScreen.SetActive(true);
                    // The flag is cleared so the controls screen appears only once per setting of
                    // it.
                    DataContainer.instance.showControlsSetup = false;
                }
                else
                {
                    //Continue
                    GameMaster.instance.ChangeGameState(GameMaster.GameState.ShowAdStart);
                }
                AudioMaster.instance.ButtonClick();
            }

            gameObject.SetActive(false);
        }
        else
        {
            // Buying needs at least the full price; with less cash the click does nothing.
            if (ud.userCash >= CostList[numberCar])
            {
                // Ownership is saved to PlayerPrefs at once, but the lower cash stays in memory
                // until the data container is saved.
                PlayerPrefs.SetInt("car" + numberCar, 1);
                buyCar[numberCar] = true;
                ud.userCash -= CostList[numberCar];
                showSelectCar();
            }
        }

    }

    public void ClickButtonCheat()
    {
        // Adds 10000 cash; the garage money text updates only at the next showSelectCar call.
        ud.userCash += 10000;
    }


}
