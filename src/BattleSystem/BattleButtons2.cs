/*
 * Builds a wheel of buttons from the children of Wheel, places them on a circle in the XZ plane
 * and picks the active one as the button with the lowest world z. Each frame, a horizontal
 * single-touch swipe sets a target index, and the wheel rotation is lerped toward that button's
 * angle. On arrival the active index is updated and the styles are refreshed. Enable and Disable
 * set each button's colour, charge sprites and long-press state. All per-button lists are parallel
 * and indexed in the order of the wheel's children.
 */
using System.Collections.Generic;
using UnityEngine;

using CYVANO.Common.Managers;
using CYVANO.Common.Behaviours;

namespace CYVANO.BattleSystem {
    public class BattleButtons2 : MonoBehaviour {
        [Header("Object relations")]
        public Camera buttonsCamera;
        public GameObject wheel;

        [Header("Generated configuration:")]
        public float buttonDistributionAngle;

        [Header("Status information:")]
        public int activeButton;
        public int targetActiveButton;
        /// <summary>
        /// Progress of the current turn from 0 to 1, reset to 0 on arrival.
        /// </summary>
        public float lerpValue;
        /// <summary>
        /// Allows one step per touch; it clears only when no finger is down.
        /// </summary>
        public bool fastSwipeLock;
        public bool buttonsEnabled;
        public bool needsStyleUpdate;
        /// <summary>
        /// Screen position of the wheel centre, computed once in Start; swipes must stay within 75
        /// pixels of its y.
        /// </summary>
        public Vector3 zeroPosition;

        [Header("Configuration options:")]
        public float wheelRadius = 2f;
        public float rotateSpeed = 1f;

        public List<GameObject> buttons = new List<GameObject>();
        public List<SpriteRenderer> buttonSprites = new List<SpriteRenderer>();
        public List<ButtonLongPress> buttonLongPresses = new List<ButtonLongPress>();
        public List<BoxCollider> buttonColliders = new List<BoxCollider>();
        public List<SpriteRenderer> chargeSprites1 = new List<SpriteRenderer>();
        public List<SpriteRenderer> chargeSprites2 = new List<SpriteRenderer>();
        public List<float> buttonAngles = new List<float>();

        [Header("Need math values:")]
        public float screenWidth = Screen.width;
        /// <summary>
        /// An x of -10000 marks that there is no previous touch.
        /// </summary>
        public Vector2 lastTouchPosition = new Vector2(-10000, 0);

        // Use this for initialization
        void Awake() {
            EventSystemManager.CreateInstance();
        }
        void Start() {
            // Requires children named BattleButton2Camera and Wheel.
            buttonsCamera = transform.Find("BattleButton2Camera").GetComponent<Camera>();
            wheel = transform.Find("Wheel").gameObject;
            foreach(Transform child in wheel.transform) {
                buttons.Add(child.gameObject);
            }

            zeroPosition = buttonsCamera.WorldToScreenPoint(wheel.transform.position);

            // Buttons must be positioned before FindActiveButton reads their world z.
            DistributeButtons();
            FindActiveButton();

            // Matching the target keeps FocusButton from turning the wheel at start.
            targetActiveButton = activeButton;

            if (buttonsEnabled) {
                EnableButtons();
            } else {
                DisableButtons();
            }
        }

        // Update is called once per frame
        void Update() {
            HandleSwiping();
            FocusButton();

            if (needsStyleUpdate) {
                // Buttons disabled while the wheel turned stay disabled on arrival.
                if (buttonsEnabled) UpdateButtonStyles(); else DisableButtons();
                needsStyleUpdate = false;
            }
        }

        /// <summary>
        /// With 3 buttons the step is 120, and integer 3/2 = 1 gives a start of -210, so the
        /// buttons sit at -210, -90 and 30 degrees. The middle one lands at (0, 0, -radius), and
        /// the stored wheel angles are -120, 0 and 120. Each button must have Button, Charge and
        /// Charge/ChargeAdd children, or Find returns null and the GetComponent call throws.
        /// </summary>
        void DistributeButtons() {
            buttonDistributionAngle = 360f / buttons.Count;
            int i = 0;
            GameObject button;
            float buttonAngle;

            for (; i < buttons.Count; i++) {
                button = buttons[i];
                buttonAngle = -90;
                buttonAngle -= Mathf.Floor(buttons.Count / 2) * buttonDistributionAngle;
                buttonAngle += buttonDistributionAngle * i;
                button.transform.localPosition = PointOnCircleXZ(wheelRadius, buttonAngle, Vector3.zero);
                button.transform.LookAt(wheel.transform);
                buttonAngles.Add((i - buttons.Count / 2) * buttonDistributionAngle);
                buttonSprites.Add(button.transform.Find("Button").GetComponent<SpriteRenderer>());
                buttonLongPresses.Add(button.transform.GetComponentInChildren<ButtonLongPress>());
                buttonColliders.Add(button.GetComponentInChildren<BoxCollider>());
                chargeSprites1.Add(button.transform.Find("Charge").GetComponent<SpriteRenderer>());
                chargeSprites2.Add(button.transform.Find("Charge").Find("ChargeAdd").GetComponent<SpriteRenderer>());
            }
        }
        /// <summary>
        /// With rotateSpeed 1, one step takes about a second.
        /// </summary>
        void FocusButton() {
            // Rotate the wheel towards the target button.
            float currentAngle = buttonAngles[activeButton];
            float targetAngle = buttonAngles[targetActiveButton];
            float outAngle;

            if (targetActiveButton != activeButton) {
                lerpValue = Mathf.Clamp(lerpValue + rotateSpeed * Time.deltaTime, 0, 1);

                // This makes the wrap go the short way: from index 0 (-120) to 2 (120) the target
                // becomes -240, a 120 degree turn instead of 240.
                if (targetActiveButton == buttons.Count - 1 && activeButton == 0) {
                    targetAngle = -360 + targetAngle;
                } else if (targetActiveButton == 0 && activeButton == buttons.Count - 1) {
                    targetAngle = 360 + targetAngle;
                }

                outAngle = Mathf.Lerp(currentAngle, targetAngle, lerpValue);
                wheel.transform.rotation = Quaternion.Euler(0, outAngle, 0);

                // lerpValue is clamped to 1, so it always passes this threshold.
                if (lerpValue > 0.999f) {
                    lerpValue = 0;
                    activeButton = targetActiveButton;
                    needsStyleUpdate = true;
                }
            }
        }
        /// <summary>
        /// Picks the button with the lowest world z; ties keep the earlier index, and if no button
        /// lies below 1000 the index is left as it was.
        /// </summary>
        void FindActiveButton() {
            float selectedZ = 1000;
            int i = 0;
            GameObject button;

            for (; i < buttons.Count; i++) {
                button = buttons[i];
                if (button.transform.position.z < selectedZ) {
                    selectedZ = button.transform.position.z;
                    activeButton = i;
                }
            }
        }
        /// <summary>
        /// Only the active button gets full alpha, visible charge sprites and presses.
        /// </summary>
        void UpdateButtonStyles() {
            int i = 0;

            for (; i < buttons.Count; i++) {
                if (i == activeButton) {
                    chargeSprites1[i].enabled = true;
                    chargeSprites2[i].enabled = true;
                    buttonSprites[i].color = new Color32(255, 255, 255, 255);
                    buttonLongPresses[i].canPress = true;
                } else {
                    chargeSprites1[i].enabled = false;
                    chargeSprites2[i].enabled = false;
                    buttonSprites[i].color = new Color32(255, 255, 255, 127);
                    buttonLongPresses[i].canPress = false;
                }
            }
        }
        /// <summary>
        /// Reads touches only, so mouse input never turns the wheel.
        /// </summary>
        void HandleSwiping() {
            if (Input.touchCount == 0) {
                fastSwipeLock = false;
            }
            if (fastSwipeLock || !buttonsEnabled) {
                return;
            }

            if (Input.touchCount == 1) {
                var touch = Input.GetTouch(0);
                Vector2 position = touch.position;

                if (lastTouchPosition.x < -9999.9f) {
                    lastTouchPosition = position;
                }

                // Distance is measured against the previous frame's touch, so a swipe needs more
                // than 30 pixels of movement within one frame.
                float vertDist = Mathf.Abs(position.y - zeroPosition.y);
                float dist = Mathf.Abs(position.x - lastTouchPosition.x);
                float dir = Mathf.Sign(position.x - lastTouchPosition.x);

                if (dist > 30f && vertDist < 75f) {
                    // Moving right gives dir +1 and lowers the index, and the result wraps at both
                    // ends.
                    targetActiveButton = activeButton - Mathf.RoundToInt(dir);

                    if (targetActiveButton == buttons.Count) {
                        targetActiveButton = 0;
                    }
                    if (targetActiveButton < 0) {
                        targetActiveButton = buttons.Count - 1;
                    }

                    fastSwipeLock = true;

                    // Stops the long press on the button being left.
                    buttonLongPresses[activeButton].Abort();
                }

                lastTouchPosition = position;
            } else {
                // Zero or several touches reset the sentinel, so the next single touch starts
                // fresh.
                lastTouchPosition.x = -10000;
            }
        }
        /// <summary>
        /// Angle is in degrees: 0 gives +x, and -90 gives -z.
        /// </summary>
        Vector3 PointOnCircleXZ(float radius, float angle, Vector3 origin) {
            float x = origin.x + radius * Mathf.Cos(angle * Mathf.Deg2Rad);
            float y = origin.y;
            float z = origin.z + radius * Mathf.Sin(angle * Mathf.Deg2Rad);

            return new Vector3(x, y, z);
        }

        /// <summary>
        /// All buttons are greyed to RGB 127 and none can be pressed; the active one stays opaque
        /// and the others are half transparent.
        /// </summary>
        public void DisableButtons() {
            buttonsEnabled = false;

            for (int i = 0; i < buttons.Count; i++) {
                buttonLongPresses[i].canPress = false;
                if (i == activeButton) {
                    chargeSprites1[i].enabled = false;
                    chargeSprites2[i].enabled = false;
                    buttonSprites[i].color = new Color32(127, 127, 127, 255);
                } else {
                    chargeSprites1[i].enabled = false;
                    chargeSprites2[i].enabled = false;
                    buttonSprites[i].color = new Color32(127, 127, 127, 127);
                }
            }
        }
        /// <summary>
        /// Sets canPress only on the active button and leaves the other buttons' canPress
        /// unchanged.
        /// </summary>
        public void EnableButtons() {
            buttonsEnabled = true;

            for (int i = 0; i < buttons.Count; i++) {
                if (i == activeButton) {
                    buttonLongPresses[i].canPress = true;
                    chargeSprites1[i].enabled = true;
                    chargeSprites2[i].enabled = true;
                    buttonSprites[i].color = new Color32(255, 255, 255, 255);
                } else {
                    chargeSprites1[i].enabled = false;
                    chargeSprites2[i].enabled = false;
                    buttonSprites[i].color = new Color32(255, 255, 255, 127);
                }
            }
        }
    }
}
