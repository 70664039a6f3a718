/*
 * A tappable badge with the player's nickname, rank name and XP and energy bars; a tap on the
 * Button of this same object raises clicked. Awake fills any reference not set in the Inspector
 * from named children, and Start adds the tap listener. XP and energy arrive as 0..1 progress, not
 * raw amounts.
 */
using CYVANO.API.Types;
using CYVANO.Common.Components;
using UnityEngine;
using UnityEngine.UI;

namespace CYVANO.UI
{
    /// <summary>
    /// The HUD's player badge: nickname, rank, XP and energy bars; a tap raises clicked.
    /// </summary>
    public class UserProfileComponent : BaseComponent
    {
        public ClickEvent clicked;

        public Text nicknameText;
        public Text rankText;
        public SimpleSlider xpSlider;
        public SimpleSlider energySlider;

        void Awake()
        {
            nicknameText = nicknameText != null ? nicknameText : transform.Find("NicknameText").GetComponent<Text>();
            rankText = rankText != null ? rankText : transform.Find("RankText").GetComponent<Text>();
            xpSlider = xpSlider != null ? xpSlider : transform.Find("XPSlider").GetComponent<SimpleSlider>();
            energySlider = energySlider != null ? energySlider : transform.Find("EnergySlider").GetComponent<SimpleSlider>();
        }

        void Start()
        {
            // The Button must sit on this object itself, not on a child.
            GetComponent<Button>().onClick.AddListener(() => DispatchClickEvent(clicked));
        }

        public void SetNickname(string nickname)
        {
            nicknameText.text = nickname;
        }

        public void SetRank(int level)
        {
            // The level is clamped to 1..ALL.Length and made zero-based: level 1 shows ALL[0], 0
            // or less shows the first rank, and a level past the table shows the last.
            rankText.text = RankType.ALL[Mathf.Clamp(level, 1, RankType.ALL.Length) - 1].name.ToUpper();
        }

        public void SetXP(float progress)
        {
            xpSlider.SetProgress(progress);
        }

        public void SetEnergy(float progress)
        {
            energySlider.SetProgress(progress);
        }
    }
}
