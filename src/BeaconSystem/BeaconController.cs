/*
 * StartBeacon loads the beacon and then the user's stats in one promise chain, fills both energy
 * bars and sets the tower control animating, and any failure along the chain aborts. When the
 * tower control reports "used", UseBeacon posts the use, shows each positive energy gain, empties
 * the beacon bar, refreshes the user's bar and raises "using". A "completed" report turns leaving
 * back on. Changes go out to listeners as strings through beaconStateChanged. The AR choice is
 * kept in PlayerPrefs and decides which of the two camera systems is active and whether the camera
 * feed runs.
 */
namespace CYVANO.BeaconSystem
{
    using System;
    using CYVANO.API;
    using CYVANO.API.Model;
    using CYVANO.API.Types;
    using CYVANO.Common.Audio;
    using CYVANO.Common.Behaviours;
    using CYVANO.Common.Data;
    using CYVANO.Common.Loaders;
    using CYVANO.Common.Navigation;
    using CYVANO.Common.Services;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Runs a beacon visit: loads the beacon and the user's stats, raises the tower, and uses the
    /// beacon once its tower is swiped. Leaving is off from the swipe until the tower has spun
    /// down or the server refused the use.
    /// </summary>
    public class BeaconController : MonoBehaviour
    {
        /// <summary>
        /// The states raised here are "leaving" from the button, "using" after a use and "aborted"
        /// after a failure.
        /// </summary>
        public delegate void BeaconStateHandler(string state);
        public event BeaconStateHandler beaconStateChanged;

        public BeaconControl beaconControl;
        public BeaconEnergyBar beaconEnergyBar;
        public UserEnergyBar userEnergyBar;
        public EnergyResultDisplay energyResultDisplay;
        public Button leaveBeaconButton;

        public ArToggle arToggle;
        public GameObject cameraSystem;
        public GameObject cameraSystemAR;
        public RawImage projectorAR;
        public bool useAR = false;

        /// <summary>
        /// The beacon that StartBeaconDemo visits.
        /// </summary>
        public string demoBeaconId = "134634.86146.d466e0f90519a8ec3c3c677ac1e0f044222547c5";

        /// <summary>
        /// Set by StartBeacon and read by UseBeacon, so a use is posted for the beacon last
        /// started.
        /// </summary>
        private string beaconId;
        private CameraService cameraService;
        private PageManager pageManager;

        private void Awake()
        {
            cameraService = CameraService.instance;
            pageManager = PageManager.instance;

            beaconControl.beaconStateChanged += BeaconControlStateChanged;
            leaveBeaconButton.onClick.AddListener(() => ChangeState("leaving"));
            arToggle.handle.onClick.AddListener(ToggleAR);
        }

        private void Update()
        {
            // Each frame in AR, the projector takes the camera's current texture, scale and
            // rotation, so the projection keeps up with the feed.
            if (useAR)
            {
                projectorAR.transform.localScale = cameraService.GetScale();
                projectorAR.transform.localRotation = Quaternion.Euler(0f, 0f, cameraService.GetRotation());
                projectorAR.texture = cameraService.GetTexture();
            }
        }

        public void StartBeacon(string id)
        {
            beaconId = id;
            leaveBeaconButton.interactable = true;
            // A missing key means AR is off; a stored 1 (any nonzero int converts to true) means
            // on.
            useAR = PlayerPrefs.HasKey("useAR") && Convert.ToBoolean(PlayerPrefs.GetInt("useAR"));
            arToggle.isOn = useAR;
            ActivateCameraSystem();

            // The stats are requested only after the beacon has loaded, and a failure in either
            // step lands in the single Catch.
            BeaconService.GetBeacon(id)
                .Then(single =>
                {
                    // The beacon's bar holds what it can still give: full until it is used.
                    beaconEnergyBar.SetEnergyOrder(new[] { EnergyType.high });
                    beaconEnergyBar.SetEnergyLevels(new[] { single.beacon.used ? 0f : 1f });
                    return UsersService.GetUserStats(false);
                })
                .Then(userStats =>
                {
                    // Cast to float before dividing, or integer division would give 0 below the
                    // maximum, for example 40 / 100.
                    userEnergyBar.SetEnergyLevel((float) userStats.energy / userStats.maxEnergy);
                    // The control is set animating only after both loads have succeeded.
                    beaconControl.animate = true;
                })
                .Catch(e => Abort("BeaconController :: StartBeacon failed :: " + e));
        }

        public void StartBeaconDemo()
        {
            // Bundles load first, then the beacon sound bank, and only then is the demo beacon
            // started.
            AssetBundleLoader.instance.LoadAllBundles()
                .Then(() => AudioManager.instance.LoadSoundBanks(Bundles.AUDIO, Sounds.BANK_BEACON))
                .Then(() => StartBeacon(demoBeaconId));
        }

        private void BeaconControlStateChanged(string state)
        {
            // The two checks are independent, and any other state from the control is ignored
            // here.
            if (state == "used")
            {
                UseBeacon();
            }

            if (state == "completed")
            {
                leaveBeaconButton.interactable = true;
            }
        }

        private void UseBeacon()
        {
            // Leaving stays off until the control reports "completed" or the server answers 409.
            leaveBeaconButton.interactable = false;

            BeaconService.PostUse(beaconId)
                .Then(response =>
                {
                    // Each positive result with a nonzero energy gain gets its own display call.
                    foreach (ResultEffect effect in response.GetPositiveResults())
                    {
                        if (effect.energyPlus.value != 0)
                        {
                            energyResultDisplay.Show(effect.energyPlus.value);
                        }
                    }

                    beaconEnergyBar.SetEnergyLevels(new[] { 0f });
                    userEnergyBar.SetEnergyLevel((float) response.userStats.energy / response.userStats.maxEnergy);
                    // The bar is set from the response at once, and UpdateStats is then asked to
                    // refresh the shared stats.
                    UsersService.instance.UpdateStats();
                    ChangeState("using");
                })
                .Catch(e =>
                {
                    // 409: the server has this beacon as used already.
                    if (e.Message.Contains("(409 "))
                    {
                        // Unlike other failures, a 409 does not abort: the bar is emptied, the
                        // player is told, and leaving is turned back on.
                        beaconEnergyBar.SetEnergyLevels(new[] { 0f });
                        pageManager.CreateAlert("This beacon has already been used", AlertType.ERROR, 3f);
                        leaveBeaconButton.interactable = true;
                    }
                    else
                    {
                        Abort("BeaconController :: UseBeacon failed :: " + e);
                    }
                });
        }

        /// <summary>
        /// Logs the detail, shows a general alert that closes after 3 seconds and tells listeners
        /// "aborted"; both the load chain and a failed use end here.
        /// </summary>
        private void Abort(string message)
        {
            Debug.Log(message);
            pageManager.CreateAlert("The beacon could not be reached", AlertType.ERROR, 3f);
            ChangeState("aborted");
        }

        private void ChangeState(string state)
        {
            // With no listener the event is null, and invoking it would throw.
            if (beaconStateChanged != null)
            {
                beaconStateChanged(state);
            }
        }

        private void ToggleAR()
        {
            useAR = !useAR;
            // Stored as 0 or 1 and saved at once, so the next StartBeacon reads this choice.
            PlayerPrefs.SetInt("useAR", Convert.ToInt32(useAR));
            PlayerPrefs.Save();

            ActivateCameraSystem();
        }

        /// <summary>
        /// The camera feed runs only while the AR camera is active.
        /// </summary>
        private void ActivateCameraSystem()
        {
            // Capture is called before the AR camera object is switched on, and Pause only after
            // it is switched off.
            if (useAR)
            {
                cameraService.Capture();
            }

            cameraSystemAR.SetActive(useAR);
            cameraSystem.SetActive(!useAR);

            if (!useAR)
            {
                cameraService.Pause();
            }
        }
    }
}
