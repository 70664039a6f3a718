/*
 * A menu button with a text label that can be locked. SetData sets the label, its colour and the
 * lock icon from the availability flag, and a click raises clicked (with a sound) or locked.
 */
using DG.Tweening;
using CYVANO.API.Model;
using CYVANO.Common.Audio;
using CYVANO.Common.Components;
using CYVANO.Common.DesignPatterns;
using CYVANO.Common.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace CYVANO.UI
{
	public class MenuItemRenderer: ItemRenderer 
	{
		public ClickEvent clicked;
		public ClickEvent locked;

		public Button menuButton;
		public Text menuText;
		public Image lockImage;

		public bool available;

		private void Awake()
		{
			menuButton = this.GetComponent<Button>();
			menuText = menuText != null ? menuText : this.transform.Find("Text").GetComponent<Text>();
			lockImage = lockImage != null ? lockImage : this.transform.Find("LockImage").GetComponent<Image>();
			
			// Hidden until SetData says the item is unavailable.
			lockImage.gameObject.SetActive(false);
		}

		private void Start()
		{
			menuButton.onClick.AddListener(MenuButtonClickedHandler);
		}

		public void SetData(object value, bool available)
		{
			// Stored even when value is not a string, so clicks follow the new flag while the
			// label stays as it was.
			this.available = available;

			if(value is string) 
			{
				menuText.text = value.ToString().ToUpper();
				menuText.color = available ? Color.white : Color.grey;
				lockImage.gameObject.SetActive(!available);
			}
		}

		void MenuButtonClickedHandler()
		{
			if(available) 
			{
				AudioManager.instance.PlayOneShot(Sounds.BTN_SECONDARY);
				DispatchClickEvent(clicked);
			} 
			else 
			{
				DispatchClickEvent(locked);
			}
		}
	}
}
