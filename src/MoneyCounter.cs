/*
 * Mirrors DataContainer.userCash into a text field, rewriting the text only when the value has
 * changed.
 */
using Assets.Source.DataControl.GameData;
using UnityEngine;
using UnityEngine.UI;

public class MoneyCounter : MonoBehaviour
{
    public Text moneyText;
    /// <summary>
    /// Starts at -10 so that on the first Update any zero or positive cash differs and the text
    /// gets filled.
    /// </summary>
    private int userCash = -10;

    //Update player money in real-time
    private void Update()
    {
        if (DataContainer.instance.userCash != userCash)
        {
            userCash = DataContainer.instance.userCash;
            moneyText.text = userCash.ToString();
        }
    }
}
