/*
 * A modal for choosing the player's country and saving it to the profile. On each entry it fetches
 * the country list, rebuilds the dropdown with a flag per country and selects the first entry,
 * which runs the change handler. The handler tints the dropdown, and CommitProperties enables
 * submit only while the selection is valid. Submit copies the current profile with the chosen
 * country code and patches it, then closes on success or shows an error alert.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using RSG;

using CYVANO.API;
using CYVANO.API.Model;
using CYVANO.Common.Audio;
using CYVANO.Common.Components;
using CYVANO.Common.Data;
using CYVANO.Common.DesignPatterns;
using CYVANO.Common.Managers;

namespace CYVANO.UI.Modals
{
	public class CountrySelectModalPage : ModalPage
	{
		[Header("References")]
		public Text countryText;
		public Dropdown countryDropdown;
		public Button submitButton;

		/// <summary>
		/// Field tints for valid and invalid selections, then submit button tints for enabled and
		/// disabled.
		/// </summary>
		private Color32 validColor = new Color32(48, 175, 194, 255);
		private Color32 invalidColor = new Color32(177, 29, 4, 255);
		private Color32 enabledColor = new Color32(233, 155, 6, 255);
		private Color32 disabledColor = new Color32(155, 155, 155, 255);

		private List<Country> countries;
		private bool countryEdited, validCountry;

		#region ModalPage implementation
		public override void OnViewPreLoad ()
		{
			countryText     = countryText != null ? countryText : transform.Find("Container/CountryField/Text").GetComponent<Text>();
			countryDropdown = countryDropdown != null ? countryDropdown : transform.Find("Container/CountryField/Dropdown").GetComponent<Dropdown>();
			submitButton    = submitButton != null ? submitButton : transform.Find("SubmitButton").GetComponent<Button>();
		}

		public override void OnViewDidLoad ()
		{
			countryDropdown.captionText.text = "Select your country";
			countryDropdown.onValueChanged.AddListener(CountryChangedHandler);

			submitButton.onClick.AddListener(SubmitClickHandler);
		}

		public override void OnViewWillEnter ()
		{
			// The request completes later, so CommitProperties below first runs with the previous
			// validCountry. The callback updates the button again once options exist.
			GetCountries()
				.Then((List<Country> countries) => { 
					this.countries = countries;

					countryDropdown.options.Clear();

					Sprite flagSprite;
					foreach (Country country in countries) {
						flagSprite = Singleton<AssetManager>.instance.GetSprite(Bundles.ASSETS2D, country.GetSpriteName());
						if (flagSprite == null) {
							// Countries with no sprite in the bundle get the Blank resource, so
							// every option still has an image.
							flagSprite = Resources.Load<Sprite>("Blank");
						}
						countryDropdown.options.Add(new Dropdown.OptionData(country.name, flagSprite));
					}

					// An empty list leaves the options empty and the button state unchanged.
					if (countries.Count > 0) {
						countryDropdown.value = 0;
						countryDropdown.RefreshShownValue();
						CountryChangedHandler(countryDropdown.value);
					}
				});

			CommitProperties ();
		}
		#endregion

		#region EventHandlers
		void CountryChangedHandler (int selectedIndex)
		{
			countryEdited = true;
			// Validity reads the dropdown's own value, not the selectedIndex argument; any
			// non-negative index counts as valid.
			validCountry = countryDropdown.value > -1;
			SetValidationState(countryDropdown.transform, validCountry);
		}

		void SetValidationState (Transform tf, bool valid)
		{
			Image field = tf.GetComponentInChildren<Image>();
			field.color = valid ? validColor : invalidColor;
			CommitProperties();
		}

		void CommitProperties ()
		{
			bool enabled = validCountry;
			submitButton.interactable = enabled;
			submitButton.transform
				.Find ("TopImage")
				.GetComponent<Image> ().color = enabled ?
                                                   enabledColor :disabledColor;
			submitButton.transform
				.Find ("BottomImage")
				.GetComponent<Image> ().color = enabled ?
                                                   enabledColor :disabledColor;
		}

		void SubmitClickHandler ()
		{
			Singleton<AudioManager>.instance.PlayOneShot(Sounds.BTN_DEFAULT);
			// Options were added in the same order as countries, so the selected index maps
			// straight to the list entry.
			Country country = countries[countryDropdown.value];
			PatchProfile(country.code)
			.Catch(e => {
				Singleton<AudioManager>.instance.PlayOneShot(Sounds.ERROR);
				pageManager.CreateAlert("Unable to modify your profile", AlertType.ERROR, 3f);
			})
			.Then (profile => {
				Singleton<AudioManager>.instance.PlayOneShot(Sounds.LOGIN_SUCCESS);
				pageManager.DismissModal();
			});
		}
		#endregion

		#region
		IPromise<List<Country>> GetCountries ()
		{
			return UsersService.GetCountries()
                               .Then<List<Country>>(collection =>  collection.countries);
		}

		IPromise<UserProfile> PatchProfile (string country)
		{
			return UsersService.GetProfile()
                .Then(userProfile => {
					// Round-tripping through JSON gives a separate copy, so the profile returned
					// by GetProfile is left unmodified when the patch is built.
					UserProfile patchedProfile = JsonUtility.FromJson<UserProfile>(JsonUtility.ToJson(userProfile));
					patchedProfile.country = country;
					return UsersService.PatchProfile(patchedProfile);
				});
		}
		#endregion
	}
}
