/*
 * Shows a store item with a random price and compares that price with a wallet amount read once
 * from the wallet label. CheckAffordance colors the price blue or red and sets canAfford; the buy
 * button acts only when canAfford is false, switching the panel to an out-of-bucks view. Closing
 * plays a sound, restores the normal view through ResetPanel and pops the page.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

using CYVANO.Common.Components;
using CYVANO.Common.DesignPatterns;
using CYVANO.Common.Audio;

using CYVANO.UI;


namespace CYVANO.UI
{
public class StoreDetailPanelController : CanvasPage
	{
    public Button buttonClose;
    public Button buttonBuy;
    public GameObject goBuyButton;

    public Text itemName;
    public Text itemPrice;
    public Text costText;
    public Text title;
    Image titleDecorationL;
    Image titleDecorationR;

    public GameObject image;
    public GameObject footer;

    public GameObject bucksGrid;
    public Transform parent;

    public int walletAmount;

    public StoreItem storeItem;

    public GameObject bucksPrefab;
    public Transform bucksParent;

    Color32 red;
    Color32 blue;

    bool canAfford;

    /// <summary>
    /// title, image, footer, bucksGrid and goBuyButton are not looked up here and must already be
    /// assigned; the colors set here are used by CheckAffordance and ResetPanel, so this must run
    /// first.
    /// </summary>
    public override void OnViewPreLoad()
    {
        buttonClose = transform.Find("ButtonClose").GetComponent<Button>();
        buttonBuy = transform.Find("ButtonBuy").GetComponent<Button>();

        costText = transform.Find("StoreDetailContainer/InfoPanel/PanelCost/Text").GetComponent<Text>();
        itemName = transform.Find("StoreDetailContainer/InfoPanel/PanelTitle/Text").GetComponent<Text>();
        itemPrice = transform.Find("StoreDetailContainer/InfoPanel/PanelCost/ItemPrice").GetComponent<Text>();

        // The wallet is read only here; later changes to the label are not seen, and non-numeric
        // text makes int.Parse throw.
        walletAmount = int.Parse(transform.Find("Wallet/Text").GetComponent<Text>().text);

        titleDecorationL = transform.Find("StoreDetailContainer/InfoPanel/PanelTitle/TitleDecorationLeft").GetComponent<Image>();
        titleDecorationR = transform.Find("StoreDetailContainer/InfoPanel/PanelTitle/TitleDecorationRight").GetComponent<Image>();

        Debug.Log(titleDecorationL);

        red = new Color32(167, 22, 2, 255);
        blue = new Color32(64, 148, 161, 255);
    }

    public override void OnViewDidLoad()
    {
        buttonClose.onClick.AddListener(CloseClickedHandler);
        buttonBuy.onClick.AddListener(() => SellItemClickHandler());

        ShowDummyInfo();
        // The price must be shown before the affordance check parses it.
        CheckAffordance();
    }

    void SellItemClickHandler()
    {
        Debug.Log("Buy item clicked");
        if (!canAfford)
        {
            OutOfBucksWarning();
        }
    }

    public void ShowDummyInfo()
    {
        itemName.text = "Energy".ToUpper();
        // The integer Range excludes 500, so prices run from 1 to 499.
        itemPrice.text = UnityEngine.Random.Range(1, 500).ToString();
    }

    public void CheckAffordance()
    {
        // Example: wallet 200 and price 350 give red and canAfford false; equal amounts count as
        // affordable.
        if (walletAmount < int.Parse(itemPrice.text))
        {
            Debug.Log("Insufficient funds");
            SetPriceColor(red);
            canAfford = false;
        }
        else
        {
            Debug.Log("Sufficient funds");
            SetPriceColor(blue);
            canAfford = true;
        }
    }

    public void SetPriceColor(Color32 color)
    {
        costText.color = color;
        itemPrice.color = color;
    }

    public void SetTitleColor(Color32 color)
    {
        title.color = color;
        Debug.Log(titleDecorationL);
        titleDecorationL.color = color;
        titleDecorationR.color = color;
    }

    public void ResetPanel()
    {
        title.text = "ENERGY";
        SetTitleColor(blue);
        ShowUI(false, true);
        // Destroy takes effect at the end of the frame, so removing the children does not disturb
        // this loop.
        foreach(Transform child in bucksGrid.transform)
        {
            Destroy(child.gameObject);
        }
    }

    public void OutOfBucksWarning()
    {
        title.text = "OUT OF BUCKS";
        SetTitleColor(red);
        ShowUI(true, false);
    }

    /// <summary>
    /// show drives the bucks grid, hide drives the item image, footer and buy button; (true, false)
    /// is the warning view and (false, true) the normal one.
    /// </summary>
    void ShowUI(bool show, bool hide)
    {
        image.SetActive(hide);
        footer.SetActive(hide);
        bucksGrid.SetActive(show);
        goBuyButton.SetActive(hide);
    }

    void CloseClickedHandler()
    {
        AudioManager.instance.PlayOneShot(Sounds.BTN_DEFAULT);
        ResetPanel();
        pageManager.Pop();
    }
}
}
