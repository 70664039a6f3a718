/*
 * Runs one battle against a map badge, from loading it through to leaving. StartBattle fetches and
 * checks the badge, chooses the AR or the plain camera rig, and posts the start request. Attack,
 * cancel, flee, item-use and finalize requests are posted to BattleService in the same way. Each
 * successful response goes through ProcessBattleResponse, which replaces the user and badge state
 * and then either re-enables the buttons and reticle or runs the defeat path that ends in a reward
 * modal. Any failed request opens the server-error modal. Update projects the AR camera image,
 * scales the charge rings and places the badge model every frame, and listeners follow progress
 * through string events on battleStateChanged.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using RSG;
using CYVANO.API;
using CYVANO.API.Model;
using CYVANO.API.Types;
using CYVANO.Common.Audio;
using CYVANO.Common.Behaviours;
using CYVANO.Common.Components;
using CYVANO.Common.DesignPatterns;
using CYVANO.Common.Utilities;
using CYVANO.Common.Data;
using CYVANO.Common.Loaders;
using CYVANO.Common.Managers;
using CYVANO.Common.Navigation;
using CYVANO.Common.Services;

namespace CYVANO.BattleSystem
{
    /// <summary>
    /// Every inspector reference must be assigned before Start runs, because Start, Update and the
    /// response handlers dereference them without null checks (the three attack buttons are the one
    /// exception).
    /// </summary>
    public class BattleController : MonoBehaviour
    {
        [Header("UI references:")]
        public Button toggleARButton;
        public Button leaveBattleButton;
        public BattleInterfaceManager battleInterface;
        public BadgeEnergyBar badgeEnergyBar;
        public UserEnergyBar userEnergyBar;
        public Reticle reticle;
        public GameObject reticlePivot;
        public Button inventoryOpenButton;

        /// <summary>
        /// Buttons are disabled as soon as an attack or cancel is sent, and are enabled again only
        /// by a non-defeated response or by a failed request.
        /// </summary>
        public BattleButtons2 battleButtons;
        public ButtonLongPress lowButton;
        public ButtonLongPress midButton;
        public ButtonLongPress highButton;
        /// <summary>
        /// UpdateUI scales these rings each frame, from 0.5 when idle up to 1.1 for a long press.
        /// </summary>
        public Transform lowButtonCharge;
        public Transform midButtonCharge;
        public Transform highButtonCharge;

        public AttackResultDisplay attackResultDisplay;
        public EnergyResultDisplay energyResultDisplay;

        public GameObject badgePivot;
        public GameObject badgeContainer;
        public GameObject blastContainer;

        public BadgeDirectionIndicator badgeDirectionalIndictator;

        [Header("Debug stuff:")]
        public string demoBadgeId = "f0b9d8aa-4e6d-44ec-8642-c440b54bc36e";

        [Header("Camera systems:")]
        public GameObject cameraSystem;
        public GameObject cameraSystemAR;
        public CameraSystemAR cameraSystemARScript;
        public GameObject projectorAR;
        /// <summary>
        /// ToggleAR flips this flag and stores it in PlayerPrefs under "useAR". StartBattle reads
        /// the stored value back for non-positional badges.
        /// </summary>
        public bool useAR = false;
        /// <summary>
        /// ActivateCameraSystem clears this flag so that the next UpdateAR recomputes the projector
        /// size once.
        /// </summary>
        public bool initializedAR = false;

        private DebugService debugService;
        private CameraService cameraService;
        private DeviceSensorService deviceSensorService;
        private AssetBundleLoader assetBundleLoader;
        private AssetManager assetManager;
        private PageManager pageManager;

        [Header("Battle state:")]
        public BattleUser userState;
        public BattleBadge badgeState;
        public BattleConfig battleConfig;
        public MapItemBadge badgeProperties;
        public BattleLifecycle battleLifecycle;

        /// <summary>
        /// These lists hold the effects from the most recent response: the negative ones feed the
        /// energy-loss popups and the positive ones become rewards in ShowResultModal.
        /// </summary>
        public List<ResultEffect> battleResults;
        public List<ResultEffect> battleNegativeResults;
        public List<ResultEffect> battlePositiveResults;

        public GameObject badgeModel;
        public BadgeModel badgeModelScript;
        /// <summary>
        /// Holds the three energy types ordered from largest to smallest maximum energy; the badge
        /// energy bar's meters are filled in this order.
        /// </summary>
        public EnergyType[] badgeEnergyOrder;
        public Dictionary<EnergyType, float> badgeMaxEnergy;
        /// <summary>
        /// Sum of the three maximum energies, fixed at battle start. Current energies are stored as
        /// fractions of this total, not of each type's own maximum.
        /// </summary>
        public float badgeTotalEnergy;
        public Dictionary<EnergyType, float> badgeCurrentEnergy;

        public MapItemBadge testThingy;

        /// <summary>
        /// Details of the last attack, kept for UpdateBadgeStats and for the delayed ShowHit. If
        /// lastEnergyType is unspecified, no hit result text is shown.
        /// </summary>
        private float lastAccuracy;
        private EnergyType lastEnergyType;
        private int lastTimeMs;
        /// <summary>
        /// Makes sure the light ranges of a loaded model are multiplied only once, even though
        /// PositionBadge runs every frame.
        /// </summary>
        private bool badgeLightsScaled;

        /// <summary>
        /// The strings sent through this event are "invalid-expired", "invalid-defeated",
        /// "started", "defeated", "fleeing" and "aborted".
        /// </summary>
        public delegate void BattleStateHandler(string newState);
        public event BattleStateHandler battleStateChanged;

        /// <summary>
        /// Caches the service singletons and wires up the button listeners once. The GetComponent
        /// call throws if cameraSystemAR is not assigned.
        /// </summary>
        void Start()
        {
            debugService = DebugService.instance;
            cameraService = CameraService.instance;
            deviceSensorService = DeviceSensorService.instance;
            assetBundleLoader = AssetBundleLoader.instance;
            assetManager = AssetManager.instance;
            pageManager = PageManager.instance;
            cameraSystemARScript = cameraSystemAR.GetComponent<CameraSystemAR>();

            InitializeAttackButtons();

            if (toggleARButton) toggleARButton.onClick.AddListener(() => ToggleAR());
            if (leaveBattleButton) leaveBattleButton.onClick.AddListener(() => LeaveBattle());
            if (inventoryOpenButton) inventoryOpenButton.onClick.AddListener(() => OpenInventory());
        }

        /// <summary>
        /// Each frame the AR projection runs first (only while AR is on), then the charge rings are
        /// scaled, and then the badge and reticle pivot are placed.
        /// </summary>
        void Update()
        {
            if (useAR)
            {
                UpdateAR();
            }

            UpdateUI();

            PositionBadge();
        }

        /// <summary>
        /// Removes the spawned badge model so that a later battle starts clean, and hides the
        /// reticle.
        /// </summary>
        void OnDisable()
        {
            if (badgeModel) Destroy(badgeModel);
            if (badgeModelScript) Destroy(badgeModelScript);
            reticle.Hide();
        }

        /// <summary>
        /// The flag is stored as 0 or 1 because PlayerPrefs has no bool type. Both camera rigs are
        /// then switched to match it.
        /// </summary>
        void ToggleAR()
        {
            useAR = !useAR;
            PlayerPrefs.SetInt("useAR", Convert.ToInt32(useAR));
            PlayerPrefs.Save();

            ActivateCameraSystem();
        }

        /// <summary>
        /// Turns AR on for this battle only; unlike ToggleAR, it does not write the preference.
        /// </summary>
        void ActivateAR(bool isForcedAR = false)
        {
            useAR = true;

            ActivateCameraSystem();
        }

        void DeactivateAR()
        {
            useAR = false;

            ActivateCameraSystem();
        }

        /// <summary>
        /// Expects the button to have children named "CameraToggle" and "ARStateText".
        /// Transform.Find returns null if either is missing, and the SetActive call would then
        /// throw.
        /// </summary>
        void EnableARToggle()
        {
            toggleARButton.enabled = true;
            toggleARButton.transform.Find("CameraToggle").gameObject.SetActive(true);
            toggleARButton.transform.Find("ARStateText").gameObject.SetActive(true);
        }

        void DisableARToggle()
        {
            toggleARButton.enabled = false;
            toggleARButton.transform.Find("CameraToggle").gameObject.SetActive(false);
            toggleARButton.transform.Find("ARStateText").gameObject.SetActive(false);
        }

        /// <summary>
        /// Keeps exactly one of the two rigs active. AR starts camera capture, the plain rig pauses
        /// it, and the direction indicator is re-pointed at whichever rig is active.
        /// </summary>
        void ActivateCameraSystem()
        {
            initializedAR = false;

            if (useAR)
            {
                debugService.Log("* Turn ON AR visualization");

                cameraService.Capture();
                cameraSystemAR.SetActive(true);
                cameraSystemARScript.Activate();
                cameraSystem.SetActive(false);

                badgeDirectionalIndictator.SetCameraPivot(cameraSystemAR);
            }
            else
            {
                debugService.Log("* Turn OFF AR visualization");

                cameraSystemAR.SetActive(false);
                cameraSystemARScript.Deactivate();
                cameraSystem.SetActive(true);
                cameraService.Pause();

                badgeDirectionalIndictator.SetCameraPivot(cameraSystem);
            }
        }

        /// <summary>
        /// Each frame copies the camera service's scale and rotation onto the projector image and
        /// assigns the current camera texture. The size is only recalculated when initializedAR is
        /// false or the angle changed.
        /// </summary>
        void UpdateAR()
        {
            if (projectorAR != null)
            {
                float z = cameraService.GetRotation();

                projectorAR.transform.localScale = cameraService.GetScale();
                projectorAR.transform.localRotation = Quaternion.Euler(0f, 0f, z);

                if (initializedAR == false || projectorAR.transform.localRotation.eulerAngles.z != z)
                {
                    // At a quarter turn the image lies sideways, so its width and height are
                    // swapped relative to the parent to keep it filling the parent; a 1080x1920
                    // parent gives a 1920x1080 child. The int cast truncates, so an angle such as
                    // 89.9 does not match.
                    if ((int) z == 90 || (int) z == -90)
                    {
                        RectTransform parentRectTransform = projectorAR.transform.parent.GetComponent<RectTransform>();
                        RectTransform childRectTransform = projectorAR.GetComponent<RectTransform>();

                        float width = parentRectTransform.sizeDelta.x;
                        float height = parentRectTransform.sizeDelta.y;

                        childRectTransform.sizeDelta = new Vector2(height, width);
                    }

                    initializedAR = true;
                }

                projectorAR.GetComponent<RawImage>().texture = cameraService.GetTexture();
            }
        }

        /// <summary>
        /// Each closure captures its own EnergyType, so all three buttons share the same handlers.
        /// A missing button is only logged, and the other buttons are still wired.
        /// </summary>
        void InitializeAttackButtons()
        {
            if (lowButton != null)
            {
                lowButton.OnPress += new ButtonLongPress.OnPressEvent(() => AttackButtonPress(EnergyType.low));
                lowButton.OnCancel += new ButtonLongPress.OnCancelEvent((timeMs, ignore) => AttackButtonCancel(EnergyType.low, timeMs, ignore));
                lowButton.OnRelease += new ButtonLongPress.OnReleaseEvent((timeMs) => AttackButtonRelease(EnergyType.low, timeMs));
            }
            else
            {
                Debug.LogError("No relationship configured for the 'LOW' attack button, please correct!");
            }

            if (midButton != null)
            {
                midButton.OnPress += new ButtonLongPress.OnPressEvent(() => AttackButtonPress(EnergyType.mid));
                midButton.OnCancel += new ButtonLongPress.OnCancelEvent((timeMs, ignore) => AttackButtonCancel(EnergyType.mid, timeMs, ignore));
                midButton.OnRelease += new ButtonLongPress.OnReleaseEvent((timeMs) => AttackButtonRelease(EnergyType.mid, timeMs));
            }
            else
            {
                Debug.LogError("No relationship configured for the 'MID' attack button, please correct!");
            }

            if (highButton != null)
            {
                highButton.OnPress += new ButtonLongPress.OnPressEvent(() => AttackButtonPress(EnergyType.high));
                highButton.OnCancel += new ButtonLongPress.OnCancelEvent((timeMs, ignore) => AttackButtonCancel(EnergyType.high, timeMs, ignore));
                highButton.OnRelease += new ButtonLongPress.OnReleaseEvent((timeMs) => AttackButtonRelease(EnergyType.high, timeMs));
            }
            else
            {
                Debug.LogError("No relationship configured for the 'HIGH' attack button, please correct!");
            }
        }

        /// <summary>
        /// The charge sound starts 0.25 s after the press. A release or cancel sooner than that
        /// calls CancelInvoke, so a quick tap plays no sound.
        /// </summary>
        void AttackButtonPress(EnergyType type)
        {
            Invoke("PlayCharge", 0.25f);
        }

        void PlayCharge()
        {
            AudioManager.instance.Play(Sounds.WEAPON_CHARGE);
        }

        /// <summary>
        /// When ignore is true, only the charge sound is stopped: the buttons stay enabled and
        /// nothing is posted to the server.
        /// </summary>
        void AttackButtonCancel(EnergyType type, int timeMs, bool ignore = false)
        {
            CancelInvoke("PlayCharge");
            AudioManager.instance.Stop(Sounds.WEAPON_CHARGE);

            if (ignore == false)
            {
                battleButtons.DisableButtons();

                CancelAttack(type, timeMs);
            }
            else
            {
                Debug.Log("Canceling attack... weapon swap?");
            }
        }

        /// <summary>
        /// The buttons stay disabled until the attack response, or its failure, re-enables them.
        /// </summary>
        void AttackButtonRelease(EnergyType type, int timeMs)
        {
            CancelInvoke("PlayCharge");
            AudioManager.instance.Stop(Sounds.WEAPON_CHARGE);
            battleButtons.DisableButtons();

            ExecuteAttack(type, timeMs);

            return;
        }

        /// <summary>
        /// Ring scale is 0.5 + clamp(pressed / overchargeStart, 0, 0.6). For example, with
        /// overchargeStart 1000 and 300 pressed, the scale is 0.8, and it caps at 1.1 from 600
        /// onward. A zero overchargeStart leaves the scales unchanged and avoids dividing by zero.
        /// </summary>
        void UpdateUI()
        {
            if (battleConfig.overchargeStart == 0) return;

            float lowPulse = 0.5f + Mathf.Clamp((float) lowButton.PressedTime() / battleConfig.overchargeStart, 0.0f, 0.6f);
            float midPulse = 0.5f + Mathf.Clamp((float) midButton.PressedTime() / battleConfig.overchargeStart, 0.0f, 0.6f);
            float highPulse = 0.5f + Mathf.Clamp((float) highButton.PressedTime() / battleConfig.overchargeStart, 0.0f, 0.6f);

            lowButtonCharge.localScale = new Vector3(lowPulse, lowPulse, 1.0f);
            midButtonCharge.localScale = new Vector3(midPulse, midPulse, 1.0f);
            highButtonCharge.localScale = new Vector3(highPulse, highPulse, 1.0f);
        }

        /// <summary>
        /// Runs two chained requests, badge lookup and then battle start; a failure in either shows
        /// the server-error modal. When validate is false, the expired and defeated checks are
        /// skipped. A positional badge forces AR and hides the toggle; otherwise the stored
        /// preference decides and the toggle is shown.
        /// </summary>
        public void StartBattle(string badgeId, bool isPositional, bool validate = true)
        {
            BadgeService.GetBadge(badgeId)
                .Then((singleBadge) => 
                {
                    if (singleBadge.badge.expired && validate)
                    {
                        if (battleStateChanged != null)
                            battleStateChanged("invalid-expired");
                        return;
                    }

                    if (singleBadge.badge.defeated && validate)
                    {
                        if (battleStateChanged != null)
                            battleStateChanged("invalid-defeated");
                        return;
                    }

                    if (isPositional == true)
                    {
                        ActivateAR(true);
                        DisableARToggle();
                    }
                    else
                    {
                        if (PlayerPrefs.HasKey("useAR") && Convert.ToBoolean(PlayerPrefs.GetInt("useAR")))
                        {
                            ActivateAR(false);
                        }
                        else
                        {
                            DeactivateAR();
                        }

                        EnableARToggle();
                    }

                    // Starting the battle runs the steps in order. ProcessBattleResponse sets
                    // badgeProperties before LoadBadge reads its type and position flag.
                    // InitializeBadgeStats must come before any UpdateBadgeStats, since it builds
                    // the energy order and total.
                    BattleService.PostStart(badgeId)
                        .Then((result) =>
                        {
                            ActivateCameraSystem();
                            ProcessBattleResponse(result);
                            LoadBadge();

                            battleInterface.Show(null);
                            InitializeBadgeStats();
                            InitializeUserStats();

                            if (battleStateChanged != null)
                                battleStateChanged("started");
                        })
                        .Catch((e) => 
                        {
                            HandleServerError();
                            Debug.Log("BattleController :: StartBattle failed :: " + e);
                        });
                })
                .Catch((e) => 
                {
                    HandleServerError();
                    Debug.Log("BattleController :: StartBattle failed :: " + e);
                });
        }

        /// <summary>
        /// Loads every asset bundle and then the battle sound bank before starting, because
        /// LoadBadge, ShowBlast and the sound calls read from them. The start request skips
        /// validation.
        /// </summary>
        public void StartBattleDemo()
        {
            assetBundleLoader.LoadAllBundles()
                .Then(() =>
                {
                    // Preload battle sound assets...
                    return AudioManager.instance.LoadSoundBanks(Bundles.AUDIO, Sounds.BANK_BATTLE);
                })
                .Then(() =>
                {
                    var id = "21703.50294727.caa6926394babc073dbfb92f85bdd80b706022b4";
                    StartBattle(id, false, false);
                });
        }

        /// <summary>
        /// Once the badge is defeated, no request is sent: the pending reward modal is cancelled
        /// and "defeated" is reported. Otherwise a flee is posted. The reward modal's dismiss
        /// handler also comes back here, taking the defeated path.
        /// </summary>
        void LeaveBattle()
        {
            if (battleLifecycle == BattleLifecycle.DEFEATED)
            {
                CancelInvoke("ShowResultModal");

                if (battleStateChanged != null)
                    battleStateChanged("defeated");
            }
            else
            {
                BattleService.PostFlee()
                    .Then((result) =>
                    {
                        ProcessBattleResponse(result);
                        // Fleeing is no attack, so no hit result is shown.
                        lastEnergyType = EnergyType.unspecified;
                        UpdateBadgeStats();
                        // Passing true skips the out-of-energy modal, so a player with no energy
                        // is not asked to refill while leaving.
                        UpdateUserStats(true);

                        if (battleStateChanged != null)
                            battleStateChanged("fleeing");
                    })
                    .Catch((e) => 
                    {
                        HandleServerError();
                        Debug.Log("BattleController :: LeaveBattle (flee) failed :: " + e);
                    });
            }
        }

        /// <summary>
        /// Posts a finalize request and refreshes both bars. Clearing lastEnergyType keeps the
        /// refresh from showing a hit result.
        /// </summary>
        private void FinalizeBattle()
        {
            BattleService.PostFinalize()
                .Then((result) =>
                {
                    ProcessBattleResponse(result);
                    lastEnergyType = EnergyType.unspecified;
                    UpdateBadgeStats();
                    UpdateUserStats();
                })
                .Catch((e) => 
                {
                    HandleServerError();
                    Debug.Log("BattleController :: FinalizeBattle failed :: " + e);
                });
        }

        /// <summary>
        /// Stores the accuracy, type and hold time before posting, because UpdateBadgeStats reads
        /// them when the response arrives and ShowHit reads them half a second later. The blast and
        /// the delayed hit run at once, whatever the server replies. The energy type is sent by its
        /// enum name.
        /// </summary>
        private void ExecuteAttack(EnergyType type, int timeMs)
        {
            debugService.Log("Attack: " + type + ", " + timeMs + "ms, " + reticle.GetAccuracy().ToString("0.##") + " accurate");

            lastAccuracy = reticle.GetAccuracy();
            lastEnergyType = type;
            lastTimeMs = timeMs;

            BattleService.PostAttack(Enum.GetName(typeof(EnergyType), type), timeMs, reticle.GetAccuracy())
                .Then((result) =>
                {
                    ProcessBattleResponse(result);
                    UpdateBadgeStats();
                    UpdateUserStats();
                })
                .Catch((e) =>
                {
                    HandleServerError();
                    Debug.Log("BattleController :: ExecuteAttack failed :: " + e);
                    // Re-enabling the buttons after a failure lets the player try again.
                    battleButtons.EnableButtons();
                });

            ShowBlast();
            Invoke("ShowHit", .5f);
        }

        /// <summary>
        /// The type is cleared so that the response refreshes the bars without a hit result. The
        /// hold time is still sent with the cancelled type's name.
        /// </summary>
        private void CancelAttack(EnergyType type, int timeMs)
        {
            lastEnergyType = EnergyType.unspecified;
            lastTimeMs = timeMs;

            BattleService.PostCancel(Enum.GetName(typeof(EnergyType), type), timeMs)
                .Then((result) =>
                {
                    ProcessBattleResponse(result);
                    UpdateBadgeStats();
                    UpdateUserStats();
                })
                .Catch((e) => 
                {
                    HandleServerError();
                    Debug.Log("BattleController :: CancelAttack failed :: " + e);
                    battleButtons.EnableButtons();
                });
        }

        /// <summary>
        /// The alert and the caller's callback run only after a successful response, once both bars
        /// have been refreshed.
        /// </summary>
        private void UseItem(Item item, Action callback)
        {
            BattleService.PostUse(item.id)
                .Then((result) =>
                {
                    pageManager.CreateAlert("'" + item.name + "' has been applied!", AlertType.SUCCESS, 3.0f);
                    ProcessBattleResponse(result);
                    lastEnergyType = EnergyType.unspecified;
                    UpdateBadgeStats();
                    UpdateUserStats();

                    if (callback != null) callback();
                })
                .Catch((e) => 
                {
                    HandleServerError();
                    Debug.Log("BattleController :: UseItem failed :: " + e);
                    battleButtons.EnableButtons();
                });
        }

        /// <summary>
        /// User and badge state are always replaced. Config and badge properties are replaced only
        /// when the response carries non-empty ones, so earlier values are kept. The state string
        /// must exactly match a BattleLifecycle member name, because Enum.Parse is case-sensitive
        /// and throws otherwise.
        /// </summary>
        void ProcessBattleResponse(BattleResponse battleResponse)
        {
            userState = battleResponse.battle.user;
            badgeState = battleResponse.battle.badge;

            if (!Objects.IsEmpty(battleResponse.config))
            {
                battleConfig = battleResponse.config;
            }

            if (!Objects.IsEmpty(battleResponse.badge))
            {
                badgeProperties = battleResponse.badge;
            }

            battleLifecycle = (BattleLifecycle) Enum.Parse(typeof(BattleLifecycle), battleResponse.battle.state);

            battleResults = battleResponse.results;
            battleNegativeResults = battleResponse.GetNegativeResults();
            battlePositiveResults = battleResponse.GetPositiveResults();

            ApplyBattleResults();

            // On defeat the model plays its defeat animation and the interface hides. The reward
            // modal is scheduled 1.5 s after hiding completes, and LeaveBattle can cancel that by
            // name. The buttons are not re-enabled on this path.
            if (battleLifecycle == BattleLifecycle.DEFEATED)
            {
                badgeModelScript.Defeat();

                battleInterface.Hide(() =>
                {
                    Invoke("ShowResultModal", 1.5f);
                });

                reticle.Hide();
            }
            else
            {
                battleButtons.EnableButtons();
                reticle.Show();
            }
        }

        /// <summary>
        /// For each negative effect with a nonzero energy loss, shows the loss capped at the energy
        /// held before it. For example, value 30 with from 12 shows -12.
        /// </summary>
        void ApplyBattleResults()
        {
            foreach (ResultEffect effect in battleNegativeResults)
            {
                if (effect.energyMinus.value != 0.0f)
                {
                    energyResultDisplay.Show(-Mathf.Min(effect.energyMinus.value, effect.energyMinus.from));
                }
            }
        }

        /// <summary>
        /// Started by name through Invoke from the defeat path. The backdrop cannot dismiss the
        /// modal, so the player has to close it, and that dismissal calls LeaveBattle.
        /// </summary>
        ModalPage ShowResultModal()
        {
            List<Reward> rewards = new List<Reward>();
            foreach (ResultEffect effect in battlePositiveResults)
            {
                EffectProperties p = effect.GetEffect().GetEffectProperties();
                rewards.Add(new Reward(p.name, p.description, p.category, p.amount, p.units));
            }

            AudioManager.instance.PlayOneShot(Sounds.BATTLE_WIN);

            ModalPage modal = pageManager.CreateModal("RewardModal", rewards, new ModalOptions() { showBackdrop = true, enableBackdropDismiss = false });
            modal?.OnDidDismiss((data) =>
            {
                LeaveBattle();
            });

            if (modal != null) modal.Present();
            else Debug.LogError("modal is null");

            return modal;
        }

        /// <summary>
        /// The prefab is looked up in the 3D bundle by the enum name of the badge type. It is
        /// parented with worldPositionStays false, so it takes the container's local frame. The
        /// light-scaling flag is reset before the first PositionBadge, so the new model's lights
        /// are scaled exactly once.
        /// </summary>
        private void LoadBadge()
        {
            // Remove any pre-existing badge...
            debugService.Log("* Destroy previous badge");
            if (badgeModel) Destroy(badgeModel);
            if (badgeModelScript) Destroy(badgeModelScript);

            // Load a new badge... show a label... apply stats... etc.
            string badgeType = Enum.GetName(typeof(MapItemType), badgeProperties.type);

            debugService.Log("* Load badge: " + badgeType);

            badgeModel = Instantiate(assetManager.GetPrefab(Bundles.ASSETS3D, badgeType));
            badgeModel.name = "Badge: " + badgeType;
            badgeModel.transform.SetParent(badgeContainer.transform, false);

            badgeModel.transform.rotation = Quaternion.Euler(0f, 0f, 0f);

            badgeLightsScaled = false;
            PositionBadge();

            badgeDirectionalIndictator.SetTargetPivot(reticlePivot);

            // Walk through the model and fix things...
            CorrectShaderRecursively(badgeModel);
            FixSpotLights(badgeModel);
            // Moves the whole model onto this controller's layer so it is drawn together with the
            // battle scene.
            Layers.SetRecursively(badgeModel, gameObject.layer);

            // Add components AFTER walking tree...
            badgeModelScript = badgeModel.AddComponent<BadgeModel>();
        }

        /// <summary>
        /// A positional badge is placed by real distance and compass heading from the device, with
        /// its container scaled 25x and its light ranges multiplied by 25 once. For example, a
        /// badge 40 m away at heading 90 gives a pivot yaw of -90 and a container at (0, height,
        /// 40). Otherwise the badge sits 2 units ahead at unit scale. Either way the reticle pivot
        /// then faces the model.
        /// </summary>
        private void PositionBadge()
        {
            if (!badgeModel) return;

            if (badgeProperties.positional)
            {
                Vector2 current = deviceSensorService.GetLatLng();
                Vector2 dest = new Vector2(badgeProperties.lat, badgeProperties.lng);

                float meters = GeoTools.Gps2GpsDistance(current, dest);
                float headings = GeoTools.Gps2GpsHeading(current, dest);

                badgePivot.transform.localRotation = Quaternion.Euler(0f, -headings, 0f);
                badgeContainer.transform.localPosition = new Vector3(0.0f, badgeProperties.height, meters);
                badgeContainer.transform.localScale = new Vector3(25.0f, 25.0f, 25.0f);

                if (!badgeLightsScaled)
                {
                    Light[] lights = badgeModel.GetComponentsInChildren<Light>();
                    foreach (Light light in lights)
                    {
                        light.range *= 25.0f;
                    }

                    badgeLightsScaled = true;
                }

                deviceSensorService.SetAbsolute();
            }
            else
            {
                badgePivot.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
                badgeContainer.transform.localPosition = new Vector3(0.0f, 0.0f, 2.0f);
                badgeContainer.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

                deviceSensorService.SetRelative();
            }

            reticlePivot.transform.LookAt(badgeModel.transform);
        }

        /// <summary>
        /// Despite the name, this covers every light type on the object and its active children,
        /// not only spot lights.
        /// </summary>
        private void FixSpotLights(GameObject obj)
        {
            Light[] lights = obj.GetComponentsInChildren<Light>();
            foreach (Light light in lights)
            {
                light.renderMode = LightRenderMode.ForcePixel;
            }
        }

        /// <summary>
        /// Reading Renderer.material gives each renderer its own material instance. Only that first
        /// material's shader is replaced, and the function recurses through every child.
        /// </summary>
        private void CorrectShaderRecursively(GameObject obj)
        {
            Renderer render = obj.GetComponent<Renderer>();
            if (render != null)
            {
                render.material.shader = Shader.Find("Standard");
            }

            foreach (Transform child in obj.transform)
            {
                CorrectShaderRecursively(child.gameObject);
            }
        }

        /// <summary>
        /// Array.Sort with two arrays sorts the values ascending and reorders the types alongside
        /// them, and Reverse then gives largest first. For example, low 50, mid 80, high 20 sorts
        /// to high, low, mid and reverses to mid, low, high. The Keys and Values of one dictionary
        /// always enumerate in matching order.
        /// </summary>
        private void InitializeBadgeStats()
        {
            badgeMaxEnergy = new Dictionary<EnergyType, float>
            {
                { EnergyType.low,  badgeState.maxEnergy.low },
                { EnergyType.mid,  badgeState.maxEnergy.mid },
                { EnergyType.high, badgeState.maxEnergy.high },
            };

            badgeEnergyOrder = new EnergyType[3];
            badgeMaxEnergy.Keys.CopyTo(badgeEnergyOrder, 0);

            float[] badgeEnergyValues = new float[3];
            badgeMaxEnergy.Values.CopyTo(badgeEnergyValues, 0);

            Array.Sort(badgeEnergyValues, badgeEnergyOrder);
            Array.Reverse(badgeEnergyOrder);
            
            badgeEnergyBar.SetEnergyOrder(badgeEnergyOrder);

            badgeTotalEnergy = badgeState.maxEnergy.low + badgeState.maxEnergy.mid + badgeState.maxEnergy.high;

            UpdateBadgeStats();
        }

        /// <summary>
        /// Each current energy is stored as a fraction of the total maximum. After an attack, the
        /// drop in the used type's fraction is multiplied back by the total. For example, with a
        /// total of 150, mid going from 60 to 45 gives 0.4 - 0.3 = 0.1, which is shown as -15.
        /// Accuracy below one third counts as weak, below two thirds as medium, and anything above
        /// as brutal.
        /// </summary>
        private void UpdateBadgeStats()
        {
            Dictionary<EnergyType, float> previousStats = badgeCurrentEnergy;

            badgeCurrentEnergy = new Dictionary<EnergyType, float>
            {
                { EnergyType.low,  badgeState.energy.low / badgeTotalEnergy },
                { EnergyType.mid,  badgeState.energy.mid / badgeTotalEnergy },
                { EnergyType.high, badgeState.energy.high / badgeTotalEnergy },
            };

            if (lastEnergyType != EnergyType.unspecified)
            {
                float used = previousStats[lastEnergyType] - badgeCurrentEnergy[lastEnergyType];
                string damage;

                Color32 color = new Color32();

                if (lastAccuracy < 0.333333f)
                {
                    damage = "Weak hit";
                }
                else if (lastAccuracy < 0.666667f)
                {
                    damage = "Medium hit";
                }
                else
                {
                    damage = "Brutal hit";
                }

                // These colours per energy type match the ones ShowBlast uses.
                if (lastEnergyType == EnergyType.low)
                {
                    color = new Color32(255, 120, 0, 255);
                }

                if (lastEnergyType == EnergyType.mid)
                {
                    color = new Color32(173, 243, 40, 255);
                }

                if (lastEnergyType == EnergyType.high)
                {
                    color = new Color32(40, 208, 233, 255);
                }

                attackResultDisplay.Show(damage, -used * badgeTotalEnergy, color);
            }

            // The meters are filled in badgeEnergyOrder so they line up with the order given to
            // SetEnergyOrder.
            float[] meters = new float[3];
            int cursor = 0;
            foreach (EnergyType type in badgeEnergyOrder)
            {
                meters[cursor++] = badgeCurrentEnergy[type];
            }

            badgeEnergyBar.SetEnergyLevels(meters);
        }

        /// <summary>
        /// Energy at or below 0.01 counts as empty, so a player who enters with none is offered an
        /// energy pack straight away.
        /// </summary>
        private void InitializeUserStats()
        {
            userEnergyBar.SetEnergyLevel(userState.energy / userState.maxEnergy);

            if (userState.energy <= 0.01f)
            {
                debugService.Log("User is out of energy, show modal and return to map");
                battleButtons.DisableButtons();
                HandleOutOfEnergy();
            }
        }

        /// <summary>
        /// Same check as InitializeUserStats. The flee path passes true to show the bar without the
        /// out-of-energy modal.
        /// </summary>
        private void UpdateUserStats(bool ignoreEnergyLevel = false)
        {
            userEnergyBar.SetEnergyLevel(userState.energy / userState.maxEnergy);

            if (userState.energy <= 0.01f && !ignoreEnergyLevel)
            {
                debugService.Log("User is out of energy, show modal and return to map");
                battleButtons.DisableButtons();
                HandleOutOfEnergy();
            }
        }

        /// <summary>
        /// The blast is white when no type is set. In AR it is placed lower and scaled 10x to suit
        /// the larger AR scene; otherwise it sits in front of the camera at unit scale. Both
        /// positions follow the active rig's rotation.
        /// </summary>
        private void ShowBlast()
        {
            Color32 color = new Color32(255, 255, 255, 255);
            Debug.Log(lastEnergyType);

            if (lastEnergyType == EnergyType.low)
            {
                color = new Color32(255, 120, 0, 255);
            }

            if (lastEnergyType == EnergyType.mid)
            {
                color = new Color32(173, 243, 40, 255);
            }

            if (lastEnergyType == EnergyType.high)
            {
                color = new Color32(40, 208, 233, 255);
            }

            Sprite[] sprites = assetManager.GetSpriteSheet(Bundles.ASSETS2D, "Power_Blast_Pulse_Matte_Total_1024");

            if (useAR)
            {
                blastContainer.transform.localRotation = cameraSystemAR.transform.localRotation;
                blastContainer.transform.localPosition = new Vector3(0.0f, -5.0f, 0.0f);
                blastContainer.transform.localScale = new Vector3(10.0f, 10.0f, 10.0f);
            }
            else
            {
                blastContainer.transform.localRotation = cameraSystem.transform.localRotation;
                blastContainer.transform.localPosition = new Vector3(0.0f, -2.0f, 5.0f);
                blastContainer.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            }

            var hit = SpriteAnimation.Spawn(sprites, blastContainer.transform, 30, true, false, true);

            hit.transform.localRotation = Quaternion.Euler(90.0f, 0.0f, 0.0f);

            hit.GetComponent<SpriteRenderer>().color = color;
            hit.GetComponent<SpriteRenderer>().sortingOrder = -1;
        }

        /// <summary>
        /// Runs by name 0.5 s after ExecuteAttack and reads the stored attack fields, which a later
        /// attack or cancel may already have replaced.
        /// </summary>
        private void ShowHit()
        {
            badgeModelScript.Hit(lastEnergyType, lastAccuracy, lastTimeMs);
            AudioManager.instance.PlayOneShot(Sounds.TARGET_HIT);
        }

        /// <summary>
        /// The OK button ("Inventory") returns true and opens the inventory as a modal, so that an
        /// item can be applied. "Leave" or any other result only reports "fleeing"; no flee request
        /// is posted here.
        /// </summary>
        void HandleOutOfEnergy()
        {
            var data = new ConfirmData()
            {
                title = "You have run out of energy!",
                message = "Apply an energy pack to regain energy, or return to the map.",
                cancelButtonLabel = "Leave",
                okButtonLabel = "Inventory"
            };

            var options = new ModalOptions()
            {
                showBackdrop = true
            };

            var modal = pageManager.CreateModal("ConfirmModal", data, options);

            modal.OnDidDismiss((result) =>
            {
                // The result arrives boxed; null is treated the same as "Leave".
                if (result != null && (bool) result == true)
                {
                    pageManager.SetRoot("InventoryPanel", new CanvasPageOptions() { asModal = true, callback = InventoryCallback } );
                }
                else
                {
                    if (battleStateChanged != null)
                        battleStateChanged("fleeing");
                }
            });

            modal.Present();
        }

        void OpenInventory()
        {
            pageManager.SetRoot("InventoryPanel", new CanvasPageOptions()
            {
                asModal = true,
                callback = InventoryCallback
            });
        }

        /// <summary>
        /// Only the "use" action is handled. The data must be an Item: the as cast yields null for
        /// anything else, and UseItem would then fail when reading its id.
        /// </summary>
        void InventoryCallback(object sender, string action, object data, Action callback)
        {
            if (action == "use")
            {
                UseItem(data as Item, callback);
            }
        }

        /// <summary>
        /// Shared by every failed request in this class. Dismissing the modal reports "aborted", so
        /// that listeners leave the battle.
        /// </summary>
        void HandleServerError()
        {
            var modal = pageManager.CreateModal("ServerErrorModal", "RETURN TO THE MAP", new ModalOptions()
            {
                showBackdrop = true
            });

            modal.OnDidDismiss((data) =>
            {
                if (battleStateChanged != null)
                    battleStateChanged("aborted");
            });

            modal.Present();
        }
    }
}
