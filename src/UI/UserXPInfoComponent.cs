/*
 * Shows experience as a value over a maximum, with a slider and a bar color moving from white
 * toward green; a second component keeps a container 32 units wider than a text container every
 * frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using CYVANO.Common.Components;
using System;

namespace CYVANO.UI
{
    public class UserXPInfoComponent : BaseComponent
    {
        public SimpleSlider experienceSlider;
        public Text currentValueText;
        public Text maxValueText;

        static Color32 xpDefaultColor = new Color32(255, 255, 255, 255);
        static Color32 xpFullColor = new Color32(62, 126, 3, 255);

        public UserXPInfoComponent() : base()
        {
        }

        /// <summary>
        /// References assigned in the Inspector are kept; only missing ones are found by child
        /// path.
        /// </summary>
        void Awake()
        {
            currentValueText = currentValueText != null ? currentValueText : transform.Find("ExperienceInfo/CurrentValueText").GetComponent<Text>();
            maxValueText = maxValueText != null ? maxValueText : transform.Find("ExperienceInfo/MaxValueText").GetComponent<Text>();
            experienceSlider = experienceSlider != null ? experienceSlider : transform.Find("ExperienceSlider").GetComponent<SimpleSlider>();
        }

        public void SetExperience(int value, int maxValue)
        {
            currentValueText.text = value.ToString();
            maxValueText.text = "/ " + maxValue.ToString() + " XP";

            // Example: 50 of 200 gives progress 0.25 and a color a quarter of the way to green;
            // Color32.Lerp clamps the factor, so values above the maximum show the full color.
            experienceSlider.SetProgress((float)value / maxValue);
            experienceSlider.progressBar.color = Color32.Lerp(xpDefaultColor, xpFullColor, (float)value / maxValue);
        }
    }
    [Serializable]
    public class ContentFitter : MonoBehaviour
    {
        public RectTransform container;
        public RectTransform txtContainer;

        private void Update()
        {
            container.sizeDelta = new Vector2(txtContainer.rect.width+32, container.rect.height);
        }
    }
}
