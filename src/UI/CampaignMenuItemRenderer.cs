/*
 * Shows one campaign as a menu entry with a state icon and a live countdown. SetData stores the
 * campaign and its availability, which Update reads for the timer and the click handler reads to
 * choose between the clicked event (carrying the campaign) and the locked event. Update reads
 * campaign on each refresh, so SetData has to run first.
 */
using System;
using DG.Tweening;
using CYVANO.API.Model;
using CYVANO.API.Types;
using CYVANO.Common;
using CYVANO.Common.Components;
using CYVANO.Common.Data;
using CYVANO.Common.DesignPatterns;
using CYVANO.Common.Managers;
using CYVANO.Common.UI;
using CYVANO.Common.Utilities;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using CYVANO.Common.Audio;

namespace CYVANO.UI
{
	public class CampaignMenuItemRenderer: ItemRenderer
	{
		public Sprite lockedSprite;
		public Sprite acceptedSprite;
		public Sprite pendingSprite; 

		public DataEvent<Campaign> clicked;
		public ClickEvent locked;

		public Campaign campaign;
		public Button menuButton;
		public Text menuText;
		public Image stateImage;
		public SimpleSlider timeProgress;
		public Text timeText;

		public bool available;
		public ulong remainingSeconds;
		public float lastUpdate;

		private void Awake()
		{
			// Unlike the other references, the button is always looked up under the
			// MenuItemRenderer child and replaces any Inspector value.
			menuButton = this.transform.Find("MenuItemRenderer").GetComponent<Button>();
			menuText = menuText != null ? menuText : this.transform.Find("MenuItemRenderer/Text").GetComponent<Text>();
			stateImage = stateImage != null ? stateImage : this.transform.Find("MenuItemRenderer/StateImage").GetComponent<Image>();
			timeProgress = timeProgress != null ? timeProgress : this.transform.Find("Timer/Progress").GetComponent<SimpleSlider>();
			timeText = timeText != null ? timeText : this.transform.Find("Timer/TimeRemaining").GetComponent<Text>();
		}

		private void Start()
		{
			menuButton.onClick.AddListener(MenuButtonClickedHandler);
		}

		private void Update()
		{
			// Refreshes at most about once per real-time second, unaffected by Time.timeScale.
			if(Time.realtimeSinceStartup - lastUpdate > 1.0f) 
			{
				lastUpdate = Time.realtimeSinceStartup;
				// Milliseconds since the Unix epoch, the unit compared against campaign.start and
				// campaign.end.
				ulong currentUtc = (ulong)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalMilliseconds;

				// Checking the end first, then the start, means the last branch has start <= now
				// <= end, so none of the unsigned subtractions can go below zero.
				if(currentUtc > campaign.end) 
				{
					timeText.text = "Finished";
					timeProgress.SetProgress(0.0f);
				} 
				else if (campaign.start > currentUtc) 
				{
					remainingSeconds = campaign.start - currentUtc;
					timeText.text = "Starts: " + DateTimeUtils.DurationToFormattedString((int)(remainingSeconds/1000));
					timeProgress.SetProgress(1.0f);
				} 
				else
				{
					// remainingSeconds holds milliseconds here. For start 1,000,000, end 4,600,000
					// and now 1,900,000, it is 2,700,000, so 2700 seconds are shown and the
					// progress is 0.75.
					remainingSeconds = campaign.end - currentUtc;
					timeText.text = "Ends: " + DateTimeUtils.DurationToFormattedString((int)(remainingSeconds/1000));
					timeProgress.SetProgress((float)remainingSeconds/(campaign.end - campaign.start));
				}
			}
		}

		public void SetData(Campaign campaign, bool available = false)
		{
			this.campaign = campaign;
			this.available = available;

			menuText.text = campaign.name.ToUpper();

			// A locked campaign gets the locked icon and a fixed text colour, whatever its join
			// state; only available ones show accepted or pending.
			if(!available) 
			{
				stateImage.sprite = this.lockedSprite;
				menuText.color = new Color32(19, 58, 64, 255);
			}
			else 
			{
				if(campaign.joinStateEnum == CampaignJoinState.ACCEPTED) {
					stateImage.sprite = this.acceptedSprite;
				}
				else 
				{
					stateImage.sprite = this.pendingSprite;
				}
			}
		}

		void MenuButtonClickedHandler()
		{
			if(available) 
			{
				AudioManager.instance.PlayOneShot(Sounds.BTN_SECONDARY);
				DispatchDataEvent(clicked, campaign);
			} 
			else 
			{
				DispatchClickEvent(locked);
			}
		}
	}
}
