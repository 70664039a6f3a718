/*
 * Shows a profile form for gender, nickname, email and country. On entry it loads the user's
 * profile to prefill the fields and the country list to fill the dropdown. Edits are checked
 * against the Patterns nickname and email patterns and tinted valid or invalid, and
 * CommitProperties swaps between a disabled and an enabled submit button. Submitting sends a
 * patched copy of the profile through UsersService and pushes AccountCompletePanel on success.
 * When the stored email already matches, the email field is hidden and not required; leaving the
 * view resets the form.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using RSG;

using CYVANO.Common.Audio;
using CYVANO.Common.Components;
using CYVANO.Common.DesignPatterns;
using CYVANO.Common.Managers;
using CYVANO.Common.Services;
using CYVANO.Common.Data;
using CYVANO.Common.Utilities;

using CYVANO.API;
using CYVANO.API.Model;
using CYVANO.API.Types;


namespace CYVANO.BattleSystem.Bootcamp
{
	public class AccountCreatePanel : CanvasPage
	{
		public Transform content;
		public CanvasGroup formGroup;

		public Text genderText;
		public Toggle maleToggle;
		public Toggle femaleToggle;

		public Transform nicknameField;
		public Text nicknameText;
		public InputField nicknameInput;
		public Button nicknameButton;

		public Transform emailField;
		public Text emailText;
		public InputField emailInput;
		public Button emailButton;

		public Text countryText;
		public Dropdown countryDropdown;

		public Button submitDisabledButton;
		public Button submitEnabledButton;

		/// <summary>
		/// Basis for PatchProfile; replaced by the server's response after a successful patch.
		/// </summary>
		private UserProfile currentUserProfile;
		/// <summary>
		/// Same order as the dropdown options, so the dropdown value indexes this list directly at
		/// submit.
		/// </summary>
		private List<Country> countries;

		/// <summary>
		/// Applied by SetValidationState to the first Image found on or under a field.
		/// </summary>
		private Color32 inputFieldValidColor = new Color32(48, 175, 194, 255);
		private Color32 inputFieldInvalidColor = new Color32(177, 29, 4, 255);

		/// <summary>
		/// The edited flags record that a field has been committed at least once. The valid flags
		/// start true so untouched fields are tinted as valid.
		/// </summary>
		private bool nicknameInputEdited = false;
		private bool validNickname = true;

		/// <summary>
		/// True when the loaded profile's email matches the email pattern. The email field is then
		/// hidden and CommitProperties does not require it.
		/// </summary>
		private bool userHasEmail = false;
		private bool emailInputEdited = false;
		private bool validEmail = true;

		private bool countryEdited = false;
		private bool validCountry = true;

		/// <summary>
		/// Inspector-assigned references are kept, and only missing ones are found by path under
		/// the scroll content. formGroup is always taken from content.
		/// </summary>
		public override void OnViewPreLoad()
		{
			// Get components if not set
			content = content != null ? content : transform.Find("Scroll View/Viewport/Content");
			formGroup = content.GetComponent<CanvasGroup>();

			genderText = genderText != null ? genderText : content.Find("GenderField/Text").GetComponent<Text>();
			maleToggle = maleToggle != null ? maleToggle : content.Find("GenderField/HGroup/MaleToggle").GetComponent<Toggle>();
			femaleToggle = femaleToggle != null ? femaleToggle : content.Find("GenderField/HGroup/FemaleToggle").GetComponent<Toggle>();

			nicknameField = nicknameField != null ? nicknameField : content.Find("NicknameField");
			nicknameText = nicknameText != null ? nicknameText : nicknameField.Find("Text").GetComponent<Text>();
			nicknameInput = nicknameInput != null ? nicknameInput : nicknameField.Find("InputField").GetComponent<InputField>();
			nicknameButton = nicknameButton != null ? nicknameButton : nicknameField.Find("CatchFocusButton").GetComponent<Button>();

			emailField = emailField != null ? emailField : content.Find("EmailField");
			emailText = emailText != null ? emailText : emailField.Find("Text").GetComponent<Text>();
			emailInput = emailInput != null ? emailInput : emailField.Find("InputField").GetComponent<InputField>();
			emailButton = emailButton != null ? emailButton : emailField.Find("CatchFocusButton").GetComponent<Button>();

			countryText = countryText != null ? countryText : content.Find("CountryField/Text").GetComponent<Text>();
			countryDropdown = countryDropdown != null ? countryDropdown : content.Find("CountryField/Dropdown").GetComponent<Dropdown>();
			countryDropdown.captionText.text = "Select your country";

			submitDisabledButton = submitDisabledButton != null ? submitDisabledButton : content.Find("Footer/SubmitButtonDisabled").GetComponent<Button>();
			submitEnabledButton = submitEnabledButton != null ? submitEnabledButton : content.Find("Footer/SubmitButtonEnabled").GetComponent<Button>();
		}

		public override void OnViewDidLoad()
		{
			// The toggles only log; gender is read from their states at submit time.
			maleToggle.onValueChanged.AddListener(delegate(bool selected){
				ToggleChangedHandler("male", selected);
			});
			femaleToggle.onValueChanged.AddListener(delegate(bool selected){
				ToggleChangedHandler("female", selected);
			});

			nicknameInput.onValueChanged.AddListener(NicknameChangedHandler);
			nicknameInput.onEndEdit.AddListener(NicknameEndEditHandler);
			// Clicking these buttons puts keyboard focus into the matching input field.
			nicknameButton.onClick.AddListener(delegate{
				CatchFocusHandler(nicknameInput);
			});

			emailInput.onValueChanged.AddListener(EmailChangedHandler);
			emailInput.onEndEdit.AddListener(EmailEndEditHandler);
			emailButton.onClick.AddListener(delegate{
				CatchFocusHandler(emailInput);
			});

			countryDropdown.onValueChanged.AddListener(CountryChangedHandler);
			submitEnabledButton.onClick.AddListener(SubmitClickHandler);
		}

		public override void OnViewWillEnter()
		{
			GetProfile().Then(delegate(UserProfile userProfile) {
				currentUserProfile = userProfile;

				// Only "male" and "female" switch a toggle on; any other value leaves both toggles
				// as they were.
				if (userProfile.gender == "male")
				{
					maleToggle.isOn = true;
				}
				if (userProfile.gender == "female")
				{
					femaleToggle.isOn = true;
				}

				nicknameInput.text = userProfile.nickname;
				emailInput.text = userProfile.email;

				userHasEmail = Patterns.emailPattern.IsMatch(userProfile.email);

				Singleton<DebugService>.instance.Log("userHasEmail: " + userHasEmail);

				emailField.gameObject.SetActive(!userHasEmail);
			});

			GetCountries().Then(delegate(List<Country> countries) {
				this.countries = countries;

				Sprite sprite;
				countryDropdown.options.Clear();
				foreach(Country country in countries)
				{
					sprite = Singleton<AssetManager>.instance.GetSprite(Bundles.ASSETS2D, country.GetSpriteName());

					if (sprite == null)
					{
						sprite = Resources.Load<Sprite>("Blank");  // Use 1px transparent blank
					}

					// The options are filled anew each time the view enters, in the order of countries.
					countryDropdown.options.Add(new Dropdown.OptionData(country.name, sprite));
				}

				// Nothing is chosen until the player picks, so picking the first country is a change too.
				countryDropdown.value = -1;
				// Because countryEdited is reset, the SetValidationState call that follows keeps
				// submit disabled until a country is picked.
				validCountry = true;
				countryEdited = false;
				SetValidationState(countryDropdown, validCountry);
			});
		}

		public override void OnViewDidLeave()
		{
			ClearForm();
		}

		private void ToggleChangedHandler(string gender, bool selected)
		{
			Debug.Log(gender + ": " + selected);
		}

		private void CatchFocusHandler(InputField field)
		{
			field.ActivateInputField();
		}

		/// <summary>
		/// Validity is recomputed on every keystroke, but the tint and submit buttons refresh only
		/// after the field's first end-edit. For example, a first invalid nickname shows no red
		/// until focus leaves the field.
		/// </summary>
		private void NicknameChangedHandler(string input)
		{
			validNickname = Patterns.nicknamePattern.IsMatch(input);

			// Only set invalid state on change.
			// valid state will be set after edit has ended.
			if (nicknameInputEdited)
			{
				SetValidationState(nicknameInput, validNickname);
			}
		}

		/// <summary>
		/// From the first end-edit on, NicknameChangedHandler also tints on every change.
		/// </summary>
		private void NicknameEndEditHandler(string input)
		{
			nicknameInputEdited = true;
			SetValidationState(nicknameInput, validNickname);
		}

		private void EmailChangedHandler(string input)
		{
			validEmail = Patterns.emailPattern.IsMatch(input);

			// Only set invalid state on change.
			// valid state will be set after edit has ended.
			if (emailInputEdited)
			{
				SetValidationState(emailInput, validEmail);
			}
		}

		private void EmailEndEditHandler(string input)
		{
			emailInputEdited = true;
			SetValidationState(emailInput, validEmail);
		}

		/// <summary>
		/// Example: with the value reset to -1, picking the first country gives index 0, which
		/// counts as valid.
		/// </summary>
		private void CountryChangedHandler(int selectedIndex)
		{
			Debug.Log("CountryChangedHandler: " + selectedIndex);

			countryEdited = true;
			validCountry = countryDropdown.value > -1;
			SetValidationState(countryDropdown, validCountry);
		}

		/// <summary>
		/// GetComponentInChildren also checks the behaviour's own object, so the tinted Image is
		/// the first one found there or below. Every call also recomputes the submit buttons.
		/// </summary>
		protected void SetValidationState(MonoBehaviour behaviour, bool valid)
		{
			Image background = behaviour.transform.GetComponentInChildren<Image>();
			background.color = valid ? inputFieldValidColor : inputFieldInvalidColor;

			CommitProperties();
		}

		protected void CommitProperties()
		{
			// Example: a valid non-empty nickname, userHasEmail true and a picked country enable
			// submit. The same input with userHasEmail false and an empty email field disables it,
			// since the email must then be non-empty and match.
			bool enableSubmit = (
				(nicknameInput.text.Length > 0 && validNickname)
				&& (userHasEmail || (emailInput.text.Length > 0 && validEmail))
				&& (countryEdited && validCountry)
			);

			submitEnabledButton.gameObject.SetActive(enableSubmit);
			submitDisabledButton.gameObject.SetActive(!enableSubmit);
		}

		/// <summary>
		/// Runs when the view is left. Resetting the edited flags means no red tints appear on the
		/// next visit until fields are committed again.
		/// </summary>
		protected void ClearForm()
		{
			nicknameInput.text = string.Empty;
			validNickname = true;
			nicknameInputEdited = false;
			SetValidationState(nicknameInput, validNickname);

			emailInput.text = string.Empty;
			validEmail = true;
			emailInputEdited = false;
			SetValidationState(emailInput, validEmail);

			countryDropdown.value = -1;
			validCountry = true;
			countryEdited = false;
			SetValidationState(countryDropdown, validCountry);

			formGroup.interactable = true;

			CommitProperties();
		}

		private void SubmitClickHandler()
		{
			Singleton<AudioManager>.instance.PlayOneShot(Sounds.BTN_DEFAULT);

			// Blocks the form while the request runs; both the failure and the success callbacks
			// turn it back on.
			formGroup.interactable = false;

			// An empty gender is sent when neither toggle is on.
			string gender = maleToggle.isOn ? "male" : (femaleToggle.isOn ? "female" : string.Empty);
			// Relies on countries and the dropdown options sharing one order. The enabled button
			// is shown only after a country was picked.
			Country selectedCountry = countries[countryDropdown.value];

			PatchProfile(nicknameInput.text, emailInput.text, gender, selectedCountry.code).Catch(delegate(Exception e) {
				Singleton<AudioManager>.instance.PlayOneShot(Sounds.ERROR);
				pageManager.CreateAlert("Unable to modify your profile", AlertType.ERROR, 3f);
				formGroup.interactable = true;
			}).Then(delegate(UserProfile newProfile) {
				currentUserProfile = newProfile;

				formGroup.interactable = true;

				Singleton<AudioManager>.instance.PlayOneShot(Sounds.LOGIN_SUCCESS);
				pageManager.Push("AccountCompletePanel");
			});
		}

		#region API method wrappers

		private IPromise<UserProfile> GetProfile()
		{
			return UsersService.GetProfile(true);
		}

		private IPromise<UserStats> GetUserStats()
		{
			return UsersService.GetUserStats(false);
		}

		private IPromise<UserProfile> PatchProfile(string nickname, string email, string gender, string country)
		{
			// Important step: use the original profile data as the basis for static properties.
			UserProfile patchedProfile = JsonUtility.FromJson<UserProfile>(JsonUtility.ToJson(currentUserProfile));
			patchedProfile.nickname = nickname;
			patchedProfile.email = email;
			patchedProfile.gender = gender;
			patchedProfile.country = country;

			return UsersService.PatchProfile(patchedProfile);
		}

		private IPromise<List<Country>> GetCountries()
		{
			// Unwraps the collection so callers get the plain list.
			return UsersService.GetCountries(true).Then(delegate(CountryCollection collection) {
				return collection.countries;
			});
		}

		#endregion
	}
}
