/*
 * Shows and buys engine, brakes and tires upgrades for the current car, all priced from one prices
 * table indexed by the next level. On enable it fetches the current car's UpgradesData into ud,
 * then UpdateAll refreshes all three rows. Each upgrade method deducts cash and raises one of ud's
 * levels when cash allows, then refreshes again.
 */
using Assets.Source.DataControl.GameData;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeMaster : MonoBehaviour
{
    public int[] prices;

    [Header("Buttons")]
    public Button engineBtn;
    public Text enginePriceText;
    public Text engineLevelText;

    public Button brakesBtn;
    public Text brakesPriceText;
    public Text brakesLevelText;

    public Button tiresBtn;
    public Text tiresPriceText;
    public Text tiresLevelText;

    DataContainer.UpgradesData ud;

    private void OnEnable()
    {
        ud = DataContainer.instance.upgradesData[DataContainer.instance.currentCar];
        UpdateAll();
    }

    void UpdateAll()
    {
        UpdateButton(ref engineLevelText, ud.engine, ref engineBtn, ref enginePriceText);
        UpdateButton(ref brakesLevelText, ud.brakes, ref brakesBtn, ref brakesPriceText);
        UpdateButton(ref tiresLevelText, ud.tires, ref tiresBtn, ref tiresPriceText);
    }

    /// <summary>
    /// A row is maxed once level + 1 reaches prices.Length. With 4 prices, level 3 shows LEVEL 3
    /// and hides the button, while level 1 shows LEVEL 2 and price prices[2], and the button is
    /// interactable only if userCash covers that price.
    /// </summary>
    void UpdateButton(ref Text lvlText, int level, ref Button button, ref Text priceText)
    {
        if (level + 1 >= prices.Length)
        {
            lvlText.text = "LEVEL " + (level);
            button.gameObject.SetActive(false);
        } 
        else
        {
            lvlText.text = "LEVEL " + (level+1).ToString();
            button.gameObject.SetActive(true);
            priceText.text = prices[level+1].ToString();
            if (DataContainer.instance.userCash >= prices[level+1])
            {
                button.interactable = true;
            }
            else
            {
                button.interactable = false;

            }
        }
    }

    /// <summary>
    /// The cash check repeats the interactable test, and UpdateAll afterwards re-evaluates all
    /// three rows because cash has dropped.
    /// </summary>
    public void UpgradeEngine()
    {
        if (DataContainer.instance.userCash >= prices[ud.engine + 1])
        {
            DataContainer.instance.userCash -= prices[ud.engine + 1];
            ud.engine++;
        }
        UpdateAll();
    }

    public void UpgradeBrakes()
    {
        if (DataContainer.instance.userCash >= prices[ud.brakes + 1])
        {
            DataContainer.instance.userCash -= prices[ud.brakes + 1];
            ud.brakes++;
        }
        UpdateAll();
    }

    public void UpgradeTires()
    {
        if (DataContainer.instance.userCash >= prices[ud.tires + 1])
        {
            DataContainer.instance.userCash -= prices[ud.tires + 1];
            ud.tires++;
        }
        UpdateAll();
    }
}
