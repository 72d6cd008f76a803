using Assets.Source.Masters;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a list of messages one at a time; UIMaster.CloseTutorial moves on and, after the last
/// one, changes to nextState.
/// </summary>
public class Tutorial : MonoBehaviour
{
    public GameMaster.GameState nextState;
    public Text messageText;
    public string[] tutText;
    public int currentMessage;

    public void UpdateTutorText(string[] messages)
    {
        tutText = messages;
        currentMessage = 0;
        messageText.text = tutText[0];
    }

    public void NextMessage()
    {
        currentMessage++;
        messageText.text = tutText[currentMessage];
    }
}
