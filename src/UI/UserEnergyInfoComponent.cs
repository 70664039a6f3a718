/*
 * Shows energy as a number over a maximum and as a fill bar, and turns refill button clicks into
 * the refillClicked event. Awake finds any reference left empty in the Inspector by path. Start
 * adds the button listener after those references are resolved.
 */
using CYVANO.Common.Components;
using UnityEngine.UI;

namespace CYVANO.UI
{
    /// <summary>
    /// The profile's energy block: energy out of the maximum with a bar, and a refill button.
    /// </summary>
    public class UserEnergyInfoComponent : BaseComponent
    {
        public ClickEvent refillClicked;

        public SimpleSlider energySlider;
        public Text currentValueText;
        public Text maxValueText;
        public Button refillButton;

        void Awake()
        {
            currentValueText = currentValueText != null ? currentValueText : transform.Find("EnergyInfo/CurrentValueText").GetComponent<Text>();
            maxValueText = maxValueText != null ? maxValueText : transform.Find("EnergyInfo/MaxValueText").GetComponent<Text>();
            energySlider = energySlider != null ? energySlider : transform.Find("EnergySlider").GetComponent<SimpleSlider>();
            refillButton = refillButton != null ? refillButton : transform.Find("RefillButton").GetComponent<Button>();
        }

        void Start()
        {
            refillButton.onClick.AddListener(() => DispatchClickEvent(refillClicked));
        }

        public void SetEnergy(int energy, int maxEnergy)
        {
            currentValueText.text = energy.ToString();
            // The maximum reads as "/ 50 ENERGY" beside the current value text.
            maxValueText.text = "/ " + maxEnergy.ToString() + " ENERGY";
            // The float division gives the fill: 30 of 50 gives 0.6, and energy above the maximum
            // is clamped to a full bar by SimpleSlider.
            energySlider.SetProgress((float)energy / maxEnergy);
        }
    }
}
