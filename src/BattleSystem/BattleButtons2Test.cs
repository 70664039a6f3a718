/**
 * This class is used for integration testing of the new BattleButtons API.
 */
using UnityEngine;
using UnityEngine.EventSystems;

using CYVANO.API.Types;
using CYVANO.BattleSystem;

using CYVANO.Common.Behaviours;
using CYVANO.Common.Managers;

namespace CYVANO.BattleSystem {
    /// <summary>
    /// Scene harness that keeps the wheel enabled and grows each charge marker with its hold time.
    /// </summary>
    public class BattleButtons2Test : MonoBehaviour {
        public BattleButtons2 battleButtons;
        public ButtonLongPress lowButton;
        public ButtonLongPress midButton;
        public ButtonLongPress highButton;
        public Transform lowButtonCharge;
        public Transform midButtonCharge;
        public Transform highButtonCharge;

        // Use this for initialization
        void Start() {
            InitializeAttackButtons();
        }

        // Update is called once per frame
        void Update() {
            UpdateUI();
            // Re-enables every frame, so a release's disable lasts at most one frame here.
            if (!battleButtons.buttonsEnabled) {
                battleButtons.EnableButtons();
            }
        }

        /// <summary>
        /// Gets the attack button event state. (NEW)
        /// </summary>
        private void InitializeAttackButtons() {
            // Setup long press states.
            if (lowButton != null) {
                lowButton.OnPress += () => { AttackButtonPress(EnergyType.low); };
                lowButton.OnCancel += (timeMs, ignore) => { AttackButtonCancel(EnergyType.low, timeMs, ignore); };
                lowButton.OnRelease += (timeMs) => { AttackButtonRelease(EnergyType.low, timeMs); };
            } else {
                Debug.LogError("No relationship configured for the 'LOW' attack button, please correct!");
            }

            if (midButton != null) {
                midButton.OnPress += () => { AttackButtonPress(EnergyType.mid); };
                midButton.OnCancel += (timeMs, ignore) => { AttackButtonCancel(EnergyType.mid, timeMs, ignore); };
                midButton.OnRelease += (timeMs) => { AttackButtonRelease(EnergyType.mid, timeMs); };
            } else {
                Debug.LogError("No relationship configured for the 'MID' attack button, please correct!");
            }

            if (highButton != null) {
                highButton.OnPress += () => { AttackButtonPress(EnergyType.high); };
                highButton.OnCancel += (timeMs, ignore) => { AttackButtonCancel(EnergyType.high, timeMs, ignore); };
                highButton.OnRelease += (timeMs) => { AttackButtonRelease(EnergyType.high, timeMs); };
            } else {
                Debug.LogError("No relationship configured for the 'HIGH' attack button, please correct!");
            }
        }

        private void AttackButtonPress(EnergyType type) {
            // Charge effect starts only after a 0.25 s hold, so taps never trigger it.
            Invoke("PlayCharge", 0.25f);
        }
        private void PlayCharge() {
        }
        private void AttackButtonCancel(EnergyType type, int timeMs, bool ignore = false) {
            // Stops the delayed charge if the press ends before 0.25 s.
            CancelInvoke("PlayCharge");

            // The ignore flag means we are using a tap/click for inputs, this means we
            // don't cancel the attacks here and instead leave the weapons to decide
            // if the attack has been cancelled or whether the longpress was released.
            if (ignore) {
                Debug.Log("Canceling attack... weapon swap?");
            }
        }
        private void AttackButtonRelease(EnergyType type, int timeMs) {
            CancelInvoke("PlayCharge");

            // Disable the buttons.
            battleButtons.DisableButtons();
        }

        void UpdateUI() {
            // Scale grows from 0.5 to 1.1 over 3 s held. Example: 1500 ms gives 0.5 + 0.5 * 0.6 =
            // 0.8.
            float lowScale = 0.5f + Mathf.Clamp(lowButton.PressedTime() / 3000f, 0, 1) * 0.6f;
            float midScale = 0.5f + Mathf.Clamp(midButton.PressedTime() / 3000f, 0, 1) * 0.6f;
            float highScale = 0.5f + Mathf.Clamp(highButton.PressedTime() / 3000f, 0, 1) * 0.6f;

            lowButtonCharge.localScale = new Vector3(lowScale, lowScale, 1);
            midButtonCharge.localScale = new Vector3(midScale, midScale, 1);
            highButtonCharge.localScale = new Vector3(highScale, highScale, 1);
        }
    }
}
