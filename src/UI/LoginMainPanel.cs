/*
 * Drives the login form. Field changes and the busy flag feed CommitProperties, which sets whether
 * the three buttons can be pressed. A click plays the button sound, sets busy and sends the
 * credentials. A login or register success hands on to the auth scene page, a reset success clears
 * busy and shows an alert, and any failure plays the error sound, clears busy and shows an alert.
 * Leaving the page empties the form and clears busy.
 */
using System;
using RSG;
using CYVANO.API;
using CYVANO.API.Model;
using CYVANO.Common.Audio;
using CYVANO.Common.Components;
using CYVANO.Common.Data;
using UnityEngine;
using UnityEngine.UI;

namespace CYVANO.UI
{
    /// <summary>
    /// Login page of the auth scene: email and password, with login, register and forgot-password
    /// buttons that stay off while a needed field is empty or a request is running.
    /// </summary>
    public class LoginMainPanel : CanvasPage
    {
        public InputField emailInput;
        public InputField passwordInput;

        public Button loginButton;
        public Button registerButton;
        public Button forgotPasswordButton;

        private bool busy;

        public override void OnViewPreLoad()
        {
            // Each reference falls back to the child of the given name when it was not assigned.
            emailInput = emailInput != null ? emailInput : transform.Find("EmailInput").GetComponent<InputField>();
            passwordInput = passwordInput != null ? passwordInput : transform.Find("PasswordInput").GetComponent<InputField>();

            loginButton = loginButton != null ? loginButton : transform.Find("LoginButton").GetComponent<Button>();
            registerButton = registerButton != null ? registerButton : transform.Find("RegisterButton").GetComponent<Button>();
            forgotPasswordButton = forgotPasswordButton != null ? forgotPasswordButton : transform.Find("ForgotPasswordButton").GetComponent<Button>();
        }

        public override void OnViewDidLoad()
        {
            // The new value is ignored; CommitProperties reads both fields again.
            emailInput.onValueChanged.AddListener(input => CommitProperties());
            passwordInput.onValueChanged.AddListener(input => CommitProperties());

            loginButton.onClick.AddListener(LoginClickHandler);
            registerButton.onClick.AddListener(RegisterClickHandler);
            forgotPasswordButton.onClick.AddListener(ForgotPasswordClickHandler);
        }

        public override void OnViewWillEnter()
        {
            // Entering refreshes the buttons to match the fields: with both empty, all three are
            // off.
            CommitProperties();
        }

        public override void OnViewDidLeave()
        {
            // The next visit starts with an empty form.
            emailInput.text = string.Empty;
            passwordInput.text = string.Empty;
            // A login or register success never clears busy, so it is reset here for the next
            // visit.
            busy = false;
            CommitProperties();
        }

        /// <summary>
        /// Login and register need both fields; a password reset only needs the email.
        /// </summary>
        protected void CommitProperties()
        {
            bool hasEmail = emailInput.text.Length > 0;
            bool hasPassword = passwordInput.text.Length > 0;

            loginButton.interactable = !busy && hasEmail && hasPassword;
            registerButton.interactable = !busy && hasEmail && hasPassword;
            forgotPasswordButton.interactable = !busy && hasEmail;
        }

        private void SetBusy(bool busy)
        {
            this.busy = busy;
            CommitProperties();
        }

        private LoginCredentials GetCredentials()
        {
            // The reset request also carries the password field, whatever it holds.
            return new LoginCredentials(emailInput.text, passwordInput.text);
        }

        private void LoginClickHandler()
        {
            // Login and register share SignIn and differ only in the request and the error
            // message.
            SignIn(AuthService.Login, "Unable to log in: check your email and password");
        }

        private void RegisterClickHandler()
        {
            SignIn(AuthService.Register, "Unable to register with this email");
        }

        private void SignIn(Func<LoginCredentials, IPromise<TokenResponse>> request, string errorMessage)
        {
            AudioManager.instance.PlayOneShot(Sounds.BTN_DEFAULT);
            // Setting busy before the request turns the buttons off, so a second click cannot send
            // another request.
            SetBusy(true);

            request(GetCredentials()).Done(response => {
                // Busy is not cleared on success; the buttons stay off until OnViewDidLeave.
                LoggedIn();
            }, e => {
                ShowError(errorMessage);
            });
        }

        private void ForgotPasswordClickHandler()
        {
            AudioManager.instance.PlayOneShot(Sounds.BTN_DEFAULT);
            SetBusy(true);

            AuthService.RetrievePassword(GetCredentials()).Done(sent => {
                // A reset does not move to another page, so busy is cleared here to let the form
                // be used again.
                SetBusy(false);
                pageManager.CreateAlert("An email to reset your password has been sent", AlertType.SUCCESS, 3f);
            }, e => {
                ShowError("Unable to reset the password of this email");
            });
        }

        /// <summary>
        /// Continues as the auth scene does with a stored token: to the bootcamp or the map.
        /// </summary>
        private void LoggedIn()
        {
            AudioManager.instance.PlayOneShot(Sounds.LOGIN_SUCCESS);

            AuthScenePage authScenePage = pageManager.GetScenePage(Scenes.AUTH) as AuthScenePage;
            // Without the auth scene page the error is logged and busy stays set.
            if (authScenePage == null)
            {
                Debug.LogError("AuthScenePage not found!");
                return;
            }
            authScenePage.ContinueWithUserLoggedIn();
        }

        private void ShowError(string message)
        {
            AudioManager.instance.PlayOneShot(Sounds.ERROR);
            // Clearing busy lets the player correct the fields and try again.
            SetBusy(false);
            pageManager.CreateAlert(message, AlertType.ERROR, 3f);
        }
    }
}
