using CYVANO.API.Types;
using CYVANO.Common.Components;
using CYVANO.Common.Data;
using CYVANO.Common.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace CYVANO.UI
{
    /// <summary>
    /// The profile's rank block: the rank's name and insignia; a tap on it raises clicked.
    /// </summary>
    public class UserRankInfoComponent : BaseComponent
    {
        public ClickEvent clicked;

        public Button rankButton;
        public Text rankText;
        public Image rankImage;

        void Awake()
        {
            rankButton = rankButton != null ? rankButton : transform.Find("RankInfo").GetComponent<Button>();
            rankText = rankText != null ? rankText : transform.Find("RankInfo/RankText").GetComponent<Text>();
            rankImage = rankImage != null ? rankImage : transform.Find("RankInfo/RankImage").GetComponent<Image>();
        }

        void Start()
        {
            rankButton.onClick.AddListener(() => DispatchClickEvent(clicked));
        }

        public void SetRank(int level)
        {
            // Levels outside the table show its first or last rank, as the level-up modal does.
            RankType rank = RankType.ALL[Mathf.Clamp(level, 1, RankType.ALL.Length) - 1];

            rankText.text = rank.name.ToUpper();
            rankImage.sprite = AssetManager.instance.GetSprite(Bundles.ASSETS2D, rank.spriteName);
        }
    }
}
