/*
 * Shows one achievement group: a title with its tier count, an image, a subtitle, a progress bar
 * with text, and a description. The panel fills these from the AchievementGroup passed in on
 * entry. On leave it blanks the image and texts, so the next group opened starts from an empty
 * view.
 */
using CYVANO.API.Model;
using CYVANO.Common.Audio;
using CYVANO.Common.Components;
using CYVANO.Common.Data;
using CYVANO.Common.DesignPatterns;
using CYVANO.Common.Managers;
using CYVANO.Common.Navigation;
using UnityEngine;
using UnityEngine.UI;

namespace CYVANO.UI
{
    public class AchievementDetailPanel : CanvasPage
    {
        [Header("References")]
        public PanelHeader panelHeader;
        public Transform panelContent;
        public PanelFooter panelFooter;

        public Transform content;
        public Text subtitleText;

        public SimpleSlider progressBar;
        public Image achievementImage;
        public Text progressText;

        public Text descriptionText;

        /// <summary>
        /// Full-colour tint for groups with some progress, and a dimmed, translucent tint for
        /// groups with none.
        /// </summary>
        private Color32 activeColor = new Color32(255, 255, 255, 255);
        private Color32 inactiveColor = new Color32(23, 92, 102, 127);

        public AchievementDetailPanel() : base()
        {
        }

        public override void OnViewPreLoad()
        {
            panelHeader = transform.Find("PanelHeader").GetComponent<PanelHeader>();
            panelContent = transform.Find("PanelContent");
            panelFooter = transform.Find("PanelFooter").GetComponent<PanelFooter>();

            content = panelContent.Find("Scroll View/Viewport/Content");
            progressText = progressText != null ? progressText : content.Find("ProgressText").GetComponent<Text>();
            subtitleText = subtitleText != null ? subtitleText : content.Find("SubtitleText").GetComponent<Text>();
            progressBar = progressBar != null ? progressBar : content.Find("ProgressBar").GetComponent<SimpleSlider>();
            achievementImage =
                achievementImage != null ? achievementImage : content.Find("AchievementImageBlock/AchievementImage").GetComponent<Image>();
            descriptionText = descriptionText != null ? descriptionText : content.Find("DescriptionContainer/DescriptionText").GetComponent<Text>();
        }

        public override void OnViewDidLoad()
        {
            panelFooter.AddMainButtonHandler(CloseButtonClickedHandler);
        }


        /// <summary>
        /// Data of any other type is ignored, which leaves the view as the last leave cleared it.
        /// </summary>
        public override void OnViewWillEnter(object data)
        {
            if (data is AchievementGroup)
            {
                Populate(data as AchievementGroup);
            }
        }

        public override void OnViewDidLeave()
        {
            achievementImage.sprite = Resources.Load<Sprite>("Blank");
            subtitleText.text = string.Empty;
            progressText.text = string.Empty;
            descriptionText.text = string.Empty;
        }

        protected void Populate(AchievementGroup group)
        {
            Achievement current = group.currentAchievement;

            // The shown tier adds the whole part of progress to currentTier: with currentTier 2,
            // progress 0.6 and 3 tiers the title ends "2 / 3", and at progress 1.0 it ends "3 /
            // 3".
            panelHeader.SetTitle(current.definition.title + " " + (group.currentTier + Mathf.FloorToInt(group.progress)) + " / " + group.totalTiers);

            achievementImage.sprite = GetSprite(group);
            achievementImage.color = group.progress > 0 ? activeColor : inactiveColor;
            
            subtitleText.text = group.subtitle.ToUpper();

            progressBar.value = group.progress;
            
            // The current value uses N0, which adds group separators and no decimals, while max
            // uses F0, which adds no separators; in an English culture this gives "Progress 1,250
            // / 2000".
            progressText.text = "Progress " + current.current.ToString("N0") + " / " + current.definition.max.ToString("F0");
                
            descriptionText.text = group.description;

            // Single-tier groups hide the progress bar and show only the text.
            SetTiered(group.totalTiers > 1);
        }

        protected void SetTiered(bool tiered)
        {
            progressBar.gameObject.SetActive(tiered);
        }

        /// <summary>
        /// Looks first for a sprite named after the current achievement, then for one named after
        /// the group, and falls back to the "Blank" resource.
        /// </summary>
        protected Sprite GetSprite(AchievementGroup group)
        {
            var sprite = AssetManager.instance.GetSprite(Bundles.ASSETS2D, group.currentAchievement.id);
            if (sprite == null)
            {
                sprite = AssetManager.instance.GetSprite(Bundles.ASSETS2D, group.id);
            }
            return sprite != null ? sprite : Resources.Load<Sprite>("Blank");
        }
        
        private void CloseButtonClickedHandler()
                {
                    AudioManager.instance.PlayOneShot(Sounds.BTN_DEFAULT);
                    pageManager.Pop();
                }
    }
}
