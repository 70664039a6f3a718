/*
 * Builds the settings list once when the page loads: toggles and a slider seeded from PlayerPrefs,
 * then action buttons for help, tutorials, purchases and sign-out. Changing a control writes its
 * PlayerPrefs key at once, applies it where this code can (mute, volume, anti-aliasing) and sets
 * propertiesChanged. OnViewDidLeave then saves PlayerPrefs once instead of on every change.
 * Sign-out and tutorial reset go through a confirm modal and act only when it is dismissed with
 * true.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using CYVANO.API;
using CYVANO.API.Model;
using CYVANO.API.Types;
using CYVANO.Common.Audio;
using CYVANO.Common.DesignPatterns;
using CYVANO.Common.Data;
using CYVANO.Common.Components;
using CYVANO.Common.Managers;
using CYVANO.Common.Navigation;
using CYVANO.Common.Services;
using CYVANO.Common.Types;

namespace CYVANO.UI {
  public class SettingsPanel: CanvasPage {

    // ------------------------------------------------------------------------
    // Public Vars
    // ------------------------------------------------------------------------
    public PanelHeader panelHeader;
    public Transform panelContent;
    public PanelFooter panelFooter;
    public Transform content;
    public GameObject togglePrefab;
    public GameObject sliderPrefab;
    public GameObject buttonPrefab;
    public Button buttonClose;

    // ------------------------------------------------------------------------
    // Protected Vars
    // ------------------------------------------------------------------------
    private bool propertiesChanged;

    // ==================
    // Page
    // ==================

    public override void OnViewPreLoad() {
      panelHeader = transform.Find("PanelHeader").GetComponent<PanelHeader>();
      panelContent = transform.Find("PanelContent");
      panelFooter = transform.Find("PanelFooter").GetComponent<PanelFooter>();
      content = panelContent.Find("Scroll View/Viewport/Content");
    }

    public override void OnViewDidLoad() {
      panelHeader.SetTitle("Settings");
      panelFooter.AddMainButtonHandler(CloseButtonClickedHandler);

      // A missing key means the default: sound on, volume 1, vibration on. A stored int other than
      // 1 reads as off.
      bool useSound = (PlayerPrefs.HasKey(Settings.USE_SOUND)) ? (PlayerPrefs.GetInt(Settings.USE_SOUND) == 1) : true;
      float volume = (PlayerPrefs.HasKey(Settings.GLOBAL_VOLUME)) ? PlayerPrefs.GetFloat(Settings.GLOBAL_VOLUME) : 1f;
      bool useVibration = (PlayerPrefs.HasKey(Settings.USE_VIBRATIONS)) ? (PlayerPrefs.GetInt(Settings.USE_VIBRATIONS) == 1) : true;

      // Controls appear under content in the order they are created here.
      CreateToggle("Sound Effects", content, SoundToggleHandler, useSound);
      CreateSlider("Sound Volume", content, VolumeHandler, volume);
      CreateToggle("Vibrations", content, VibrationsToggleHandler, useVibration);
      // Same rule written inline: anti-aliasing is on unless the key exists with a value other
      // than 1.
      CreateToggle("Anti-Aliasing", content, AntiAliasingToggleHandler, !PlayerPrefs.HasKey(Settings.USE_ANTIALIASING) || PlayerPrefs.GetInt(Settings.USE_ANTIALIASING) == 1);
      CreateButton("Help Center", content, HelpCenterClickHandler);
      CreateButton("Reset Tutorials", content, ResetTutorialsClickHandler);
      CreateButton("Restore Purchases", content, RestorePurchasesHandler);

      CreateButton("Sign Out", content, SignOutClickHandler);
    }

    public override void OnViewDidLeave() {
      if (propertiesChanged) {
        // The flag is cleared before saving, so a later visit saves only if something changes
        // again.
        propertiesChanged = false;
        PlayerPrefs.Save();
      }
    }

    // ==================
    // Creators
    // ==================

    private Toggle CreateToggle(string title, Transform parent, UnityAction<bool> toggleHandler, bool selected) {
      GameObject go = Instantiate(togglePrefab, parent, false);
      go.name = title + " toggle";
      // The label shows the title in upper case, and the GameObject is named after the title plus
      // the control kind, for example "Sound Effects toggle".
      Text label = go.transform.Find("Text").GetComponent<Text>();
      if (label != null) {
        label.text = title.ToUpper();
      }
      Toggle toggle = go.GetComponent<Toggle>();
      if (toggle != null) {
        // The initial state is set before the listener is attached, so seeding the control neither
        // writes PlayerPrefs nor plays a sound.
        toggle.isOn = selected;
        toggle.onValueChanged.AddListener(toggleHandler);
      }
      return toggle;
    }

    private Slider CreateSlider(string title, Transform parent, UnityAction<float> sliderHandler, float value) {
      GameObject go = Instantiate(sliderPrefab, parent, false);
      go.name = title + " slider";
      Text label = go.transform.Find("Text").GetComponent<Text>();
      if (label != null) {
        label.text = title.ToUpper();
      }
      // The slider is searched among children, while the toggle and button must sit on the prefab
      // root.
      Slider slider = go.GetComponentInChildren<Slider>();
      if (slider != null) {
        slider.value = value;
        slider.onValueChanged.AddListener(sliderHandler);
      }
      return slider;
    }

    private Button CreateButton(string title, Transform parent, UnityAction clickHandler) {
      GameObject go = Instantiate(buttonPrefab, parent, false);
      go.name = title + " button";
      Text label = go.transform.Find("Text").GetComponent<Text>();
      if (label != null) {
        label.text = title.ToUpper();
      }
      Button button = go.GetComponent<Button>();
      if (button != null) {
        button.onClick.AddListener(clickHandler);
      }
      return button;
    }

    // ==================
    // Handlers
    // ==================

    // ------------------------------------------------------------------------
    // Event Handlers
    // ------------------------------------------------------------------------

    void SoundToggleHandler(bool selected) {
      PlayerPrefs.SetInt(Settings.USE_SOUND, selected ? 1 : 0);
      propertiesChanged = true;
      // The audio manager's mute flag is the inverse of the toggle.
      Singleton<AudioManager>.instance.masterMuted = !selected;
      Singleton<AudioManager>.instance.PlayOneShot(Sounds.BTN_CHANGE);
    }

    void VolumeHandler(float value) {
      PlayerPrefs.SetFloat(Settings.GLOBAL_VOLUME, value);
      // Slider onValueChanged fires for each change while dragging, so each step writes the key,
      // sets the volume and plays a sound.
      Singleton<AudioManager>.instance.masterVolume = value;
      propertiesChanged = true;
      Singleton<AudioManager>.instance.PlayOneShot(Sounds.BTN_CHANGE);
    }

    void VibrationsToggleHandler(bool selected) {
      // Vibration is only stored here; this page applies nothing else for it.
      PlayerPrefs.SetInt(Settings.USE_VIBRATIONS, selected ? 1 : 0);
      propertiesChanged = true;
      Singleton<AudioManager>.instance.PlayOneShot(Sounds.BTN_CHANGE);
    }

    void AntiAliasingToggleHandler(bool selected) {
      // Applied immediately through QualityManager, then stored so the choice persists.
      QualityManager.UseAntialiasing(selected);
      PlayerPrefs.SetInt(Settings.USE_ANTIALIASING, selected ? 1 : 0);
      propertiesChanged = true;
      Singleton<AudioManager>.instance.PlayOneShot(Sounds.BTN_CHANGE);
    }

    void ResetTutorialsClickHandler() {
      Singleton<AudioManager>.instance.PlayOneShot(Sounds.BTN_DEFAULT);
      ConfirmData confirmData = new ConfirmData {
        title = "Reset Tutorials",
        message = "This will reset all the tutorials.\nAre you sure?",
        okButtonLabel = "YES",
        cancelButtonLabel = "NO"
      };
      ModalOptions modalOptions = new ModalOptions {
        showBackdrop = true
      };
      // The dismiss callback is registered before Present. Only dismiss data that is non-null and
      // true clears the visited tutorials; NO or a null dismissal does nothing.
      ModalPage modal = pageManager.CreateModal("ConfirmModal", confirmData, modalOptions);
      modal.OnDidDismiss(data => {
        if (data != null && (bool)data) {
          UsersService.ClearVisited();
        }
      });
      modal.Present();
    }

    void RestorePurchasesHandler() {
      // Purchases are restored in the dismiss callback whatever data it receives, so restoring
      // waits until the alert is dismissed.
      ModalPage modal = pageManager.CreateAlert("Your previous purchases will be restored", AlertType.INFO, 3f, null);
      modal.OnDidDismiss(data => {
        Singleton<StoreManager>.instance.RestorePurchases();
      });
      modal.Present();
    }

    void HelpCenterClickHandler() {
      Singleton<AudioManager>.instance.PlayOneShot(Sounds.BTN_DEFAULT);
      // Opens ExternalUrls.SUPPORT through Application.OpenURL; the page stays on the stack.
      Application.OpenURL(ExternalUrls.SUPPORT);
    }

    void SignOutClickHandler() {
      ConfirmData confirmData = new ConfirmData {
        title = "Sign out",
        message = "You will be signed out of your current account.\nAre you sure?",
        okButtonLabel = "YES",
        cancelButtonLabel = "NO"
      };
      ModalOptions modalOptions = new ModalOptions {
        showBackdrop = true
      };
      // Same confirm flow as the tutorial reset: sign-out runs only when the modal is dismissed
      // with true.
      ModalPage modal = pageManager.CreateModal("ConfirmModal", confirmData, modalOptions);
      modal.OnDidDismiss(data => {
        if (data != null && (bool)data) {
          ClearCredentials();
        }
      });
      modal.Present();
    }

    void ClearCredentials() {
      // The token and cached user data are cleared and all sounds are stopped before any
      // navigation; only after that is the page stack cleared and the auth scene shown.
      AuthService.ClearAuthToken();
      UsersService.ClearCache();
      Singleton<AudioManager>.instance.StopAll();
      // Reset the page stack
      pageManager.Clear();
      pageManager.ShowScene(Scenes.AUTH);
    }

    void CloseButtonClickedHandler() {
      Singleton<AudioManager>.instance.PlayOneShot(Sounds.BTN_DEFAULT);
      pageManager.Pop();
    }

  }

}
