/*
 * During play, keeps the minimap marker 10 units above the player's car; in every other game state
 * the marker stays where it is.
 */
using Assets.Source.Masters;
using UnityEngine;

public class MinimapMaster : MonoBehaviour
{
    public Transform carPoint;

    private void Update()
    {
        if (GameMaster.instance.gameState != GameMaster.GameState.Play)
        {
            return;
        }
        var pos = GameMaster.instance.playerCarGO.transform.position;
        carPoint.position = new Vector3(pos.x, pos.y+10.0f, pos.z);
    }
}
