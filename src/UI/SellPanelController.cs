/*
 * Drives a panel that either sells a badge stack or recharges energy, chosen by SetupPanel. A
 * random stock (randomValue) and a chosen count (amountToSell) are the shared state: plus and
 * minus move the count between 0 and the stock, UpdateValues mirrors both into the labels, and the
 * action button subtracts the count from the stock. In sell mode the price is added to the wallet
 * label; in recharge mode two coroutines count the energy label up and bob it. Numbers live in
 * label text and are read back with int.Parse.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

using CYVANO.Common.Components;
using CYVANO.Common.DesignPatterns;
using CYVANO.Common.Audio;

using CYVANO.UI;


namespace CYVANO.UI
{
public class SellPanelController : CanvasPage
{
    public Button buttonClose;
    public Button buttonOct;
    public Button buttonPlus;
    public Button buttonMinus;

    public Text buttonText;
    public Text valueText;
    public Text totalText;
    public Text itemXP;
    public Text itemPrice;
    public Text panelTitle;
    Text wallet;
    Text energyAdded;
    Text energyPoints;

    int originalPoints;

    public int randomValue;
    public int amountToSell;

    GameObject sellFooter;
    GameObject rechargeFooter;
    public GameObject goWallet;

    public bool rechargeActive;

    public EnergyBar energyBarLink;

    /// <summary>
    /// Every lookup uses a fixed child path; a renamed child makes Find return null and the
    /// GetComponent call then throws. panelTitle and goWallet are not looked up here, so they must
    /// already be assigned.
    /// </summary>
    public override void OnViewPreLoad()
    {
        buttonClose = transform.Find("ButtonClose").GetComponent<Button>();
        buttonOct  = transform.Find("ButtonSell").GetComponent<Button>();
        buttonText = transform.Find("ButtonSell/Text").GetComponent<Text>();
        buttonPlus = transform.Find("DetailContainer/InfoPanel/Container/ButtonPlus").GetComponent<Button>();
        buttonMinus = transform.Find("DetailContainer/InfoPanel/Container/ButtonMinus").GetComponent<Button>();

        valueText = transform.Find("DetailContainer/InfoPanel/Container/TextContainer/ValueText").GetComponent<Text>();
        totalText = transform.Find("DetailContainer/InfoPanel/Container/TextContainer/TotalText").GetComponent<Text>();

        // GameObject.Find searches the whole scene by this path, not under this transform, and
        // finds only active objects.
        sellFooter = GameObject.Find("DetailContainer/InfoPanel/PanelFooter/SellFooter");
        itemXP = transform.Find("DetailContainer/InfoPanel/PanelFooter/SellFooter/Text_XPpoints").GetComponent<Text>();
        itemPrice = transform.Find("DetailContainer/InfoPanel/PanelFooter/SellFooter/Text_Bucks").GetComponent<Text>();

        rechargeFooter = GameObject.Find("DetailContainer/InfoPanel/PanelFooter/RechargeFooter");
        wallet = transform.Find("Wallet/Text").GetComponent<Text>();
        energyAdded = transform.Find("DetailContainer/InfoPanel/PanelFooter/RechargeFooter/Text_EnergyAdded").GetComponent<Text>();
        energyPoints = transform.Find("DetailContainer/InfoPanel/PanelFooter/RechargeFooter/Text_EnergyPoints").GetComponent<Text>();
    }

    /// <summary>
    /// The listeners use the buttons found in OnViewPreLoad, so that method must have run first.
    /// </summary>
    public override void OnViewDidLoad()
    {
        buttonClose.onClick.AddListener(() => CloseClickHandler());
        buttonOct.onClick.AddListener(() => SellItemClickHandler());
        buttonPlus.onClick.AddListener(() => AddClickHandler(true));
        buttonMinus.onClick.AddListener(() => AddClickHandler(false));
    }

    public void SetupPanel(string target)
    {
        if(target == "recharge")
        {
            DisplayRecharge(true, false);
            rechargeActive = true;
            // The start value for the energy count-up is taken from the label text at this moment.
            originalPoints = int.Parse(energyPoints.text);
        }
        else
        {
            DisplaySell(true, false);
            rechargeActive = false;
        }
    }

    /// <summary>
    /// show drives the sell footer and wallet, hide drives the recharge footer; SetupPanel passes
    /// (true, false).
    /// </summary>
    void DisplaySell(bool show, bool hide)
    {
        UpdateValues();

        panelTitle.text = "SELL BADGE";
        buttonText.text = "SELL NOW";

        sellFooter.SetActive(show);
        rechargeFooter.SetActive(hide);

        goWallet.SetActive(show);

        SetRandomValues();
        // ShowDummyInfo calls UpdateValues again, so the labels catch up with the random values
        // set just before.
        ShowDummyInfo();
    }

    void DisplayRecharge(bool show, bool hide)
    {
        SetRandomValues();
        UpdateValues();

        // Recharge starts from a count of one instead of half the stock.
        amountToSell = 1;
        valueText.text = amountToSell.ToString();

        panelTitle.text = "RECHARGE ENERGY";
        buttonText.text = "RECHARGE";

        sellFooter.SetActive(hide);
        rechargeFooter.SetActive(show);

        goWallet.SetActive(hide);
    }

    void SellItemClickHandler()
    {
        // Nothing to sell earns nothing.
        if (amountToSell == 0) return;
        SubtractValues();
        UpdateValues();
        
        if(rechargeActive)
        {
            // The energy label is capped at 100.
            if(int.Parse(energyPoints.text) > 100)
            {
                energyPoints.text = 100.ToString();
            }
            StartCoroutine(animateValue());
            StartCoroutine(animateText());
        }
        else
        {
            // Sell mode adds the shown price to the wallet label, e.g. wallet 500 and price 123
            // give 623.
            wallet.text = (int.Parse(wallet.text) + int.Parse(itemPrice.text)).ToString();
            ShowDummyInfo();
        }
    }

    void CloseClickHandler()
    {
        Debug.Log("CLOSE ME");
    }

    IEnumerator animateText()
    {
        // One step per frame, up to 50 points per unit, e.g. 3 units give 150 steps; once
        // originalPoints passes 100 it is reset to 100, so the label stays at 100 for the
        // remaining steps.
        for (int i = 0; i < amountToSell * 50; i++)
        {
            if (originalPoints <= 100)
            {
                // Post-increment: the label shows the value before it is raised, so the first
                // frame repeats the starting energy.
                var newPoints = originalPoints++;
                energyPoints.text = newPoints.ToString();
                Debug.Log(newPoints);
                yield return null;
            }
            else
            {
                originalPoints = 100;
            }
        }
        yield return true;
    }

    IEnumerator animateValue()
    {
        // GetComponentInParent also checks the label's own object, so this is normally the label's
        // own RectTransform.
        RectTransform labelRect = energyPoints.GetComponentInParent<RectTransform>();
        Vector3 originPosition = labelRect.anchoredPosition;
        // About 21 steps of 0.02 s; the offset -4·sin(i·π) dips the label 4 units down at i = 0.5
        // and back near 0 at i = 1.
        for (float i = 0; i < 1.05f; i+=0.05f)
        {
            labelRect.anchoredPosition = originPosition + new Vector3(0, -4 * Mathf.Sin(i*Mathf.PI), 0);
            yield return new WaitForSeconds(0.02f);

        }
        // Restores the exact start position, dropping any remainder left by the float steps.
        labelRect.anchoredPosition = originPosition;
        yield return true;
    }

    /// <summary>
    /// Example: stock 15 and count 7 leave stock 8 and count 7; stock 15 and count 10 leave stock
    /// 5, so the count drops to 5.
    /// </summary>
    void SubtractValues()
    {
        randomValue -= amountToSell;
        if(amountToSell > randomValue)
        {
            amountToSell = randomValue;
        }
    }

    void AddClickHandler(bool add)
    {
        UpdateValues();
        AddSubtractHandler(add);
        if (rechargeActive)
        {
            // Each unit is shown as 50 energy, e.g. a count of 4 gives "+ 200".
            energyAdded.text = "+ " + (amountToSell*50).ToString();
        }
        else
        {
            ShowDummyInfo();
        }
    }

    void AddSubtractHandler(bool add)
    {
        // The count stays within 0 and the stock.
        if (add && amountToSell < randomValue)
        {
            amountToSell++;
            ButtonValueHandler();
        }
        else if (!add && amountToSell > 0)
        {
            amountToSell--;
            ButtonValueHandler();
        }
    }

    public void SetRandomValues()
    {
        // The integer Range excludes its maximum, so stock is 10 to 19 and the count starts at
        // half, rounded down, e.g. 15 gives 7.
        randomValue = UnityEngine.Random.Range(10,20);
        amountToSell = randomValue / 2;
    }

    /// <summary>
    /// Puts fixed placeholder XP and price into the sell footer; the sell action adds this price to
    /// the wallet.
    /// </summary>
    public void ShowDummyInfo()
    {
        UpdateValues();
        itemXP.text = "123";
        itemPrice.text = "123";
    }

    void UpdateValues()
    {
        totalText.text = "/ " + randomValue.ToString();
        valueText.text = amountToSell.ToString();
    }

    /// <summary>
    /// Plus is disabled at the stock and minus at zero, matching the bounds in AddSubtractHandler.
    /// </summary>
    void ButtonValueHandler()
    {
        UpdateValues();

        if (amountToSell <= 0)
        {
            buttonMinus.interactable = false;
        }
        else
        {
            buttonMinus.interactable = true;
        }

        if(amountToSell >= randomValue)
        {
            buttonPlus.interactable = false;
        }
        else
        {
            buttonPlus.interactable = true;
        }
    }
}
}
