/*
 * Drives one modal used for two jobs, selling badges and recharging energy, picked by SetupPanel.
 * Both modes share a counter: SetRandomValues draws a stock into randomValue and a chosen quantity
 * into amountToSell, the plus and minus buttons move the quantity within 0..randomValue, and the
 * main button spends it through SubtractValues. Selling adds the item price to the wallet label,
 * and recharging animates the energy label upward by 50 points per unit. OnViewPreLoad must run
 * before SetupPanel, since the display methods write to the labels and footers it looks up.
 */
using CYVANO.Common;
using CYVANO.Common.Components;
using CYVANO.Common.Data;
using CYVANO.Common.DataStores;
using CYVANO.API;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CYVANO.UI.Modals
{
    public class SellModalPage : CYVANO.Common.Components.ModalPage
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
        
        // workaround solution
        public int randomValue;
        /// <summary>
        /// Quantity chosen in the panel; AddSubtractHandler and SubtractValues keep it between 0
        /// and randomValue.
        /// </summary>
        public int amountToSell;
        
        // new elements
        private Text wallet;
        private Text energyAdded;
        private Text energyPoints;
        /// <summary>
        /// Energy value read from the label when recharge opens; animateText counts it upward frame
        /// by frame.
        /// </summary>
        private int originalPoints;
        
        // Containers
        GameObject sellFooter;
        GameObject rechargeFooter;
        public GameObject goWallet;
        /// <summary>
        /// Set by SetupPanel; switches the main button and the plus/minus handlers between recharge
        /// and sell behaviour.
        /// </summary>
        public bool rechargeActive;
        
        // link until it's fully independent
        public EnergyBar energyBarLink;

        public event BaseComponent.ClickEvent closeClicked;

        public override void OnViewPreLoad()
        {
            // shared buttons
            buttonClose = transform.Find("ButtonClose").GetComponent<Button>();
            buttonOct = transform.Find("ButtonSell").GetComponent<Button>();
            buttonText = transform.Find("ButtonSell/Text").GetComponent<Text>();
            buttonPlus = transform.Find("DetailContainer/InfoPanel/Container/ButtonPlus").GetComponent<Button>();
            buttonMinus = transform.Find("DetailContainer/InfoPanel/Container/ButtonMinus").GetComponent<Button>();
            
            valueText = transform.Find("DetailContainer/InfoPanel/Container/TextContainer/ValueText").GetComponent<Text>();
            totalText = transform.Find("DetailContainer/InfoPanel/Container/TextContainer/TotalText").GetComponent<Text>();

            // Footers
            sellFooter = GameObject.Find("DetailContainer/InfoPanel/PanelFooter/SellFooter");
            itemXP = transform.Find("DetailContainer/InfoPanel/PanelFooter/SellFooter/Text_XPpoints").GetComponent<Text>();
            itemPrice = transform.Find("DetailContainer/InfoPanel/PanelFooter/SellFooter/Text_Bucks").GetComponent<Text>();
            rechargeFooter = GameObject.Find("DetailContainer/InfoPanel/PanelFooter/RechargeFooter");
            wallet = transform.Find("Wallet/Text").GetComponent<Text>();
            energyAdded = transform.Find("DetailContainer/InfoPanel/PanelFooter/RechargeFooter/Text_EnergyAdded").GetComponent<Text>();
            energyPoints = transform.Find("DetailContainer/InfoPanel/PanelFooter/RechargeFooter/Text_EnergyPoints").GetComponent<Text>();
        }

        public override void OnViewDidLoad()
        {
            buttonClose.onClick.AddListener(() => DispatchClickEvent(closeClicked));
            buttonOct.onClick.AddListener(() => SellItemClickHandler());
            buttonPlus.onClick.AddListener(() => AddClickHandler(true));
            buttonMinus.onClick.AddListener(() => AddClickHandler(false));
        }

        /// <summary>
        /// Any value other than "recharge" opens the sell view. In recharge mode the energy label
        /// must hold an integer, since Int32.Parse throws otherwise.
        /// </summary>
        public void SetupPanel(string target)
        {
            // here we'll distinguish if it's
            // called for recharge or for sell
            if (target == "recharge")
            {
                DisplayRecharge(true, false);
                rechargeActive = true;
                originalPoints = Int32.Parse(energyPoints.text);
            }
            else
            {
                // for now default is selling
                DisplaySell(true, false);
                rechargeActive = false;
            }
        }

        /// <summary>
        /// The first UpdateValues shows the old counters; ShowDummyInfo calls it again after
        /// SetRandomValues, so the labels end up showing the new draw.
        /// </summary>
        void DisplaySell(bool show, bool hide)
        {
            // initial values
            UpdateValues();

            panelTitle.text = "SELL BADGE";
            buttonText.text = "SELL NOW";
            
            // containers
            sellFooter.SetActive(show);
            rechargeFooter.SetActive(hide);
            goWallet.SetActive(show);
            // random generator
            SetRandomValues();
            
            // dummyInfo
            ShowDummyInfo();
        }
        
        /// <summary>
        /// SetRandomValues sets amountToSell to half the stock, so the quantity is reset to 1
        /// afterwards and written to the label again.
        /// </summary>
        void DisplayRecharge(bool show, bool hide)
        {
            // random generator
            SetRandomValues();
            UpdateValues();
            // only allows 1 at a time for now
            amountToSell = 1;
            valueText.text = amountToSell.ToString();
            
            panelTitle.text = "RECHARGE ENERGY";
            buttonText.text = "RECHARGE";
            
            // Containers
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
            // ADDING POINTS TO THE BAR 
            if (rechargeActive)
            {
                // before starting tweening the yield return
                // is free to continue, so I need to manage the
                // max points it can give otherwhise 155 could
                // come from clicking 3 times 50 (50-100-150) 
                if (Int32.Parse(energyPoints.text) > 100)
                {
                    // adjust energyBarBeforeClosing
                    energyPoints.text = 100.ToString();
                }
                // the tween animation for both numbers
                StartCoroutine(animateValue());
                StartCoroutine(animateText());
            }
            else
            {
                // Adds one item price regardless of quantity, e.g. wallet 500 and price 123 give
                // 623; ShowDummyInfo then sets the price label back to 123.
                wallet.text = (Int32.Parse(wallet.text) + Int32.Parse(itemPrice.text)).ToString();
                // For now
                ShowDummyInfo();
            }
        }

        /// <summary>
        /// Runs amountToSell * 50 iterations. Each shown value is the counter before its
        /// post-increment, so from 98 the label reads 98, 99, 100; once the counter passes 100 it
        /// is pulled back to 100 on an iteration that does not yield, so the label never goes above
        /// 100.
        /// </summary>
        IEnumerator animateText()
        {
            // tweening for value that
            // comes and goes
            for (int i = 0; i < amountToSell * 50; i++)
            {
                // for now will have a ceiling
                if (originalPoints <= 100)
                {
                    int newPoints = originalPoints++;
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
        
        /// <summary>
        /// The loop takes about 21 steps of 0.05, offsetting the label down by 4 * sin(t * PI),
        /// deepest (4 units) at t = 0.5 and back near 0 at t = 1, over roughly 0.4 seconds; the
        /// start position is restored at the end to remove float drift.
        /// </summary>
        IEnumerator animateValue()
        {
            // sine wave tweening that makes the display go up and down
            RectTransform labelRect = energyPoints.GetComponentInParent<RectTransform>();
            Vector3 originPosition = labelRect.anchoredPosition;
            for (float t = 0; t < 1.05F; t += 0.05F)
            {
                labelRect.anchoredPosition
                    = originPosition + new Vector3(0, -4 * Mathf.Sin(t * Mathf.PI), 0);

                // just necessary for seeing the animation
                yield return new WaitForSeconds(0.02F);
            }
            labelRect.anchoredPosition = originPosition;
            yield return true;
        }

        /// <summary>
        /// Spends the chosen quantity and clamps it to what is left: stock 15 with quantity 7
        /// leaves 8 and keeps 7, and a second spend leaves 1 and clamps the quantity to 1.
        /// </summary>
        void SubtractValues()
        {
            randomValue -= amountToSell;
            if (amountToSell > randomValue)
            {
                amountToSell = randomValue;
            }
        }

        /// <summary>
        /// Refreshes the labels and applies the step, then in recharge mode shows 50 energy per
        /// unit, e.g. quantity 3 gives "+ 150".
        /// </summary>
        void AddClickHandler(bool add)
        {
            // Using this function for updating data outside ButtonValueHandler
            // to avoid negative values
            UpdateValues();
            AddSubtractHandler(add);

            if (rechargeActive)
            {
                energyAdded.text = "+ " + (amountToSell * 50);
            }
            else
            {
                // for now Info data
                ShowDummyInfo();
            }
        }
        
        /// <summary>
        /// Steps the quantity by one only inside 0..randomValue, so presses at either limit change
        /// nothing and skip ButtonValueHandler.
        /// </summary>
        void AddSubtractHandler(bool add)
        {
            // true for add
            // false for subtract
            
            // restricts the max value at the moment
            if (add)
            {
                if (amountToSell < randomValue)
                {
                    // for now 1 at a time
                    amountToSell = amountToSell + 1;
                    ButtonValueHandler();
                }
            }
            else
            {
                if (amountToSell > 0)
                {
                    amountToSell = amountToSell - 1;
                    ButtonValueHandler();
                }
            }
        }

        /// <summary>
        /// Random.Range with int arguments excludes the upper bound, so the stock is 10 to 19;
        /// integer halving gives a starting quantity of 5 to 9, e.g. 15 gives 7.
        /// </summary>
        public void SetRandomValues()
        {
            randomValue = UnityEngine.Random.Range(10, 20);
            // dividing the value by two
            amountToSell = randomValue / 2;
        }
        
        public void ShowDummyInfo()
        {
            UpdateValues();

            // for showing information
            itemXP.text = "123";
            itemPrice.text = "123";

        }

        void UpdateValues()
        {
            totalText.text = "/ " + randomValue;
            valueText.text = amountToSell.ToString();
        }

        /// <summary>
        /// Disables minus at zero and plus at the stock limit, so the buttons match the range
        /// AddSubtractHandler enforces.
        /// </summary>
        void ButtonValueHandler()
        {
            // constantly updating
            UpdateValues();
            if (amountToSell <= 0)
            {
                buttonMinus.interactable = false;
            }
            else
            {
                buttonMinus.interactable = true;
            }

            if (amountToSell >= randomValue)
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
