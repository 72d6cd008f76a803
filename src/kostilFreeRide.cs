/*
 * Button handlers that set DataContainer's game mode to freeride or career; GarageMenu reads the
 * mode when a run starts.
 */
using Assets.Source.DataControl.GameData;
using UnityEngine;

public class kostilFreeRide : MonoBehaviour {

    public void ClickButtonFree ()
    {
        DataContainer.instance.gameMode = DataContainer.GameModes.FREERIDE;
    }

    public void ClickButtonCareer ()
    {
        DataContainer.instance.gameMode = DataContainer.GameModes.CAREER;
    }
}
