/*
 * Lets the user edit their account's gender, nickname, email and country, then sends the changes
 * to the users service. OnViewPreLoad resolves the child widgets by path, and OnViewDidLoad wires
 * their events. On each entry the page fetches the profile, then the country list, and fills the
 * form from them. Field handlers keep per-field validity and "edited" flags, and CommitProperties
 * combines these to show either the enabled or the disabled submit button. Submitting copies the
 * loaded profile, overwrites the four fields and patches it; leaving the page resets every field
 * and flag through ClearForm.
 */
using System;
using System.Collections.Generic;
using CYVANO.API;
using CYVANO.API.Model;
using CYVANO.Common.Audio;
using CYVANO.Common.Components;
using CYVANO.Common.Data;
using CYVANO.Common.DesignPatterns;
using CYVANO.Common.Managers;
using CYVANO.Common.Navigation;
using CYVANO.Common.Utilities;
using RSG;
using UnityEngine;
using UnityEngine.UI;

namespace CYVANO.UI
{
    public class AccountEditPanel : CanvasPage
    {
        public PanelHeader panelHeader;
        public Transform panelContent;
        public PanelFooter panelFooter;

        public Transform content;

        public CanvasGroup formGroup;

        public Text genderText;
        public Toggle maleToggle;
        public Toggle femaleToggle;

        public Text nicknameText;
        public InputField nicknameInput;
        public Button nicknameButton;

        public Text emailText;
        public InputField emailInput;
        public Button emailButton;

        public Text countryText;
        public Dropdown countryDropdown;

        public Button submitDisabledButton;
        public Button submitEnabledButton;
        public Button cancelButton;

        /// <summary>
        /// Profile from the last fetch or successful patch; PatchProfile copies it, so a submit
        /// needs it to be loaded.
        /// </summary>
        private UserProfile currentUserProfile;
        /// <summary>
        /// Countries in the same order as the dropdown options, so a dropdown index is also an
        /// index into this list when submitting.
        /// </summary>
        private List<Country> countries;
        /// <summary>
        /// Tints that SetValidationState applies to the first Image under a field, the field's own
        /// Image included.
        /// </summary>
        private Color32 inputFieldValidColor = new Color32(33, 121, 135, 255);
        private Color32 inputFieldInvalidColor = new Color32(177, 29, 4, 255);

        /// <summary>
        /// Validity flags start true so an untouched field is not painted as invalid, and the
        /// matching "edited" flags hold back the tint until the user first finishes editing;
        /// countryEdited is also part of the submit condition.
        /// </summary>
        private bool validNickname = true;
        private bool nicknameInputEdited;
        private bool validEmail = true;
        private bool emailInputEdited;
        private bool validCountry = true;
        private bool countryEdited;

        public AccountEditPanel() : base() {}

        public override void OnViewPreLoad()
        {
            // The lookups use fixed child paths, so renaming or moving these objects in the
            // hierarchy makes Find return null and the GetComponent calls throw.
            panelHeader = transform.Find("PanelHeader").GetComponent<PanelHeader>();
            panelContent = transform.Find("PanelContent");
            panelFooter = transform.Find("PanelFooter").GetComponent<PanelFooter>();

            content = panelContent.Find("Scroll View/Viewport/Content");

            formGroup = content.GetComponent<CanvasGroup>();
            
            // A reference that is already assigned, for example in the Inspector, is kept; only
            // empty ones are looked up.
            genderText = genderText != null ? genderText : content.Find("GenderField/Text").GetComponent<Text>();
            maleToggle = maleToggle != null ? maleToggle : content.Find("GenderField/HGroup/MaleToggle").GetComponent<Toggle>();
            femaleToggle = femaleToggle != null ? femaleToggle : content.Find("GenderField/HGroup/FemaleToggle").GetComponent<Toggle>();
            
            nicknameText = nicknameText != null ? nicknameText : content.Find("NicknameField/Text").GetComponent<Text>();
            nicknameInput = nicknameInput != null ? nicknameInput : content.Find("NicknameField/InputField").GetComponent<InputField>();
            nicknameButton = nicknameButton != null ? nicknameButton : content.Find("NicknameField/CatchFocusButton").GetComponent<Button>();
            
            emailText = emailText != null ? emailText : content.Find("EmailField/Text").GetComponent<Text>();
            emailInput = emailInput != null ? emailInput : content.Find("EmailField/InputField").GetComponent<InputField>();
            emailButton = emailButton != null ? emailButton : content.Find("EmailField/CatchFocusButton").GetComponent<Button>();
            
            countryText = countryText != null ? countryText : content.Find("CountryField/Text").GetComponent<Text>();
            countryDropdown = countryDropdown != null ? countryDropdown : content.Find("CountryField/Dropdown").GetComponent<Dropdown>();
            countryDropdown.captionText.text = "Select your country";
            
            submitDisabledButton = submitDisabledButton != null ? submitDisabledButton : content.Find("Footer/SubmitButtonDisabled").GetComponent<Button>();
            submitEnabledButton = submitEnabledButton != null ? submitEnabledButton : content.Find("Footer/SubmitButtonEnabled").GetComponent<Button>();
            cancelButton = cancelButton != null ? cancelButton : content.Find("Footer/CancelButton").GetComponent<Button>();
        }

        /// <summary>
        /// The listeners go onto the references resolved in OnViewPreLoad, so that method must have
        /// run first.
        /// </summary>
        public override void OnViewDidLoad()
        {
            panelHeader.SetTitle("Update account");
            
            // Either toggle changing only re-evaluates the submit button; the gender itself is
            // read from the toggles at submit time.
            maleToggle.onValueChanged.AddListener((bool selected) => { ToggleChangedHandler("male", selected); });
            femaleToggle.onValueChanged.AddListener((bool selected) => { ToggleChangedHandler("female", selected); });
            
            nicknameInput.onValueChanged.AddListener(NicknameChangedHandler);
            nicknameInput.onEndEdit.AddListener(NicknameEndEditHandler);
            // Clicking a catch-focus button puts the caret into its input field.
            nicknameButton.onClick.AddListener(() => { CatchFocusHandler(nicknameInput); });
            
            emailInput.onValueChanged.AddListener(EmailChangedHandler);
            emailInput.onEndEdit.AddListener(EmailEndEditHandler);
            emailButton.onClick.AddListener(() => { CatchFocusHandler(emailInput); });
            
            countryDropdown.onValueChanged.AddListener(CountryChangedHandler);

            submitEnabledButton.onClick.AddListener(SubmitClickHandler);
            cancelButton.onClick.AddListener(CloseButtonClickedHandler);

            panelFooter.AddMainButtonHandler(CloseButtonClickedHandler);
        }

        /// <summary>
        /// The countries request starts only after the profile has been applied, because the Done
        /// step compares currentUserProfile.country against the list.
        /// </summary>
        public override void OnViewWillEnter()
        {
            GetProfile().Then((userProfile) =>
            {
                currentUserProfile = userProfile;
        
                // Only the exact values "male" and "female" select a toggle; any other value
                // leaves both toggles as ClearForm left them, which is off.
                if (currentUserProfile.gender == "male") { maleToggle.isOn = true; }
                if (currentUserProfile.gender == "female") { femaleToggle.isOn = true; }
        
                nicknameInput.text = currentUserProfile.nickname;
                emailInput.text = currentUserProfile.email;
                    
                return true;
            }).Then((hasProfile) =>
            {
                GetCountries().Then((countries) =>
                {
                    this.countries = countries;
                    // Old options are dropped so that re-entering the page does not append the
                    // list a second time.
                    countryDropdown.options.Clear();

                    Sprite sprite;
                    foreach (Country country in countries)
                    {
                        // A missing flag sprite falls back to the "Blank" resource, so every
                        // option still has an image.
                        sprite = AssetManager.instance.GetSprite(Bundles.ASSETS2D, country.GetSpriteName());
                        if (sprite == null)
                        {
                            sprite = Resources.Load<Sprite>("Blank");
                        }
                        countryDropdown.options.Add(new Dropdown.OptionData(country.name, sprite));
                    }
                    
                    return true;
                }).Done(hasCountries =>
                {
                    // Codes match case-insensitively: with the list [AT, BE, FR] and a profile
                    // country "fr", Find returns FR and the value becomes 2. An empty or unknown
                    // code keeps -1, which makes validCountry false and leaves submit disabled
                    // until a country is picked.
                    int index = -1;
                    Debug.Log("currentUserProfile.country: " + currentUserProfile.country);
                    if (!string.IsNullOrEmpty(currentUserProfile.country))
                    {
                        Country foundCountry = this.countries.Find(country => country.code.ToUpper() == currentUserProfile.country.ToUpper());
                        Debug.Log("foundCountry: " + (foundCountry != null ? foundCountry.code : null));
                        index = foundCountry == null ? -1 : this.countries.IndexOf(foundCountry);
                    }
                    countryDropdown.value = index;
                    countryDropdown.RefreshShownValue();

                    // Set only after the dropdown is populated, so a country change made before
                    // this point is not counted as an edit, and submit waits for the list.
                    countryEdited = true;
                    validCountry = index > -1;
                    CommitProperties();
                }, e =>
                {
                    // This callback covers the countries request and the Done step; a failure is
                    // only logged, and the form stays as far as it was filled.
                    Debug.LogError(e.Message);
                });
            });
            
        }

        public override void OnViewDidLeave()
        {
            ClearForm();
        }

        /// <summary>
        /// Gender has no validation; a toggle change only re-evaluates the submit button.
        /// </summary>
        private void ToggleChangedHandler(string gender, bool selected)
        {
            CommitProperties();
        }
        
        private void CatchFocusHandler(InputField field)
        {
            field.ActivateInputField();
        }

        /// <summary>
        /// Validity is recomputed on every keystroke, but the tint only follows it after the first
        /// end of editing, so the field does not turn red while it is first typed into; until then
        /// this handler does not re-evaluate submit either.
        /// </summary>
        private void NicknameChangedHandler(string input)
        {
            validNickname = Patterns.nicknamePattern.IsMatch(input);
            if (nicknameInputEdited)
            {
                SetValidationState(nicknameInput.transform, validNickname);
            }
        }
        
        /// <summary>
        /// Ending the edit marks the field as touched and applies the tint, and SetValidationState
        /// in turn re-evaluates submit.
        /// </summary>
        private void NicknameEndEditHandler(string input)
        {
            nicknameInputEdited = true;
            SetValidationState(nicknameInput.transform, validNickname);
        }
        
        /// <summary>
        /// Follows the same scheme as the nickname handlers, but checks the input against the email
        /// pattern.
        /// </summary>
        private void EmailChangedHandler(string input)
        {
            validEmail = Patterns.emailPattern.IsMatch(input);
            if (emailInputEdited)
            {
                SetValidationState(emailInput.transform, validEmail);
            }
        }

        private void EmailEndEditHandler(string input)
        {
            emailInputEdited = true;
            SetValidationState(emailInput.transform, validEmail);
        }

        /// <summary>
        /// Any dropdown change counts as an edit; the value is valid only when it is not -1, that
        /// is, when a country row is selected.
        /// </summary>
        private void CountryChangedHandler(int selectedIndex)
        {
            Debug.Log("CountryChangedHandler: " + selectedIndex);
            countryEdited = true;
            validCountry = countryDropdown.value > -1;
            SetValidationState(countryDropdown.transform, validCountry);
        }
        
        /// <summary>
        /// Ends with CommitProperties, so every tint change also re-evaluates the submit button.
        /// </summary>
        protected void SetValidationState(Transform tf, bool valid)
        {
            var image = tf.GetComponentInChildren<Image>();
            image.color = valid ? inputFieldValidColor : inputFieldInvalidColor;
            CommitProperties();
        }

        protected void CommitProperties()
        {
            // Both text fields must be non-empty and match their patterns, and the country must be
            // edited and valid; for example, a valid nickname with an empty email shows the
            // disabled button.
            bool isValid = nicknameInput.text.Length > 0 && validNickname
                                                        && emailInput.text.Length > 0 && validEmail
                                                        && countryEdited && validCountry;
            // Exactly one of the two submit buttons is active at a time, and only the enabled one
            // has a click listener.
            submitEnabledButton.gameObject.SetActive(isValid);
            submitDisabledButton.gameObject.SetActive(!isValid);
        }

        protected void ClearForm()
        {
            maleToggle.isOn = false;
            femaleToggle.isOn = false;
            
            // Setting text fires onValueChanged, which recomputes validNickname from the empty
            // string; the reset to true that follows must come after it to undo that.
            nicknameInput.text = string.Empty;
            validNickname = true;
            nicknameInputEdited = false;
            SetValidationState(nicknameInput.transform, validNickname);
            
            emailInput.text = string.Empty;
            validEmail = true;
            emailInputEdited = false;
            SetValidationState(emailInput.transform, validEmail);
            
            countryDropdown.value = -1;
            validCountry = true;
            countryEdited = false;
            SetValidationState(countryDropdown.transform, validCountry);

            // Re-enables the form in case the page was left while a submit still had it disabled.
            formGroup.interactable = true;

            CommitProperties();
        }

        private void SubmitClickHandler()
        {
            AudioManager.instance.PlayOneShot(Sounds.BTN_DEFAULT);
            
            // The form stays disabled while the request is in flight, which blocks a second
            // submit; both outcomes enable it again.
            formGroup.interactable = false;
            
            // Gender is empty when neither toggle is on.
            string gender = maleToggle.isOn ? "male" : femaleToggle.isOn ? "female" : string.Empty;
            // Relies on the dropdown options and the countries list sharing indices, as built in
            // OnViewWillEnter.
            Country country = countries[countryDropdown.value];
            
            PatchProfile(nicknameInput.text, emailInput.text,
            gender, country.code).Catch((Exception e) =>
            {
                // A failed patch plays an error sound, shows an error alert and re-enables the
                // form so the user can retry.
                AudioManager.instance.PlayOneShot(Sounds.ERROR);
                pageManager.CreateAlert("Unable to modify your profile", AlertType.ERROR, 3);
                formGroup.interactable = true;
            }).Then((userProfile) =>
            {
                // On success the returned profile replaces the cached one, and the page closes.
                currentUserProfile = userProfile;
                formGroup.interactable = true;

                AudioManager.instance.PlayOneShot(Sounds.LOGIN_SUCCESS);
                pageManager.Pop();
            });
        }
        
        private void CloseButtonClickedHandler()
        {
            AudioManager.instance.PlayOneShot(Sounds.BTN_DEFAULT);
            pageManager.Pop();
        }

        private IPromise<UserProfile> GetProfile()
        {
            return UsersService.GetProfile(true);
        }
        
        /// <summary>
        /// Writes the field values onto a copy of the loaded profile before sending it, so the
        /// patch carries every other profile field unchanged and the cache changes only with the
        /// server's answer.
        /// </summary>
        private IPromise<UserProfile> PatchProfile(string nickname, string email, string gender, string country)
        {
            UserProfile userProfile = JsonUtility.FromJson<UserProfile>(JsonUtility.ToJson(currentUserProfile));
            userProfile.nickname = nickname;
            userProfile.email = email;
            userProfile.gender = gender;
            userProfile.country = country;
            return UsersService.PatchProfile(userProfile);
        }
        
        private IPromise<List<Country>> GetCountries()
        {
            // Unwraps the countries collection into its plain list.
            return UsersService.GetCountries(true).Then(collection => collection.countries);
        }
    }
}
