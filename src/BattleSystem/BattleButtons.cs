using System;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

using DG.Tweening;

using CYVANO.Common.Managers;
using CYVANO.Common.Collections;

namespace CYVANO.BattleSystem {
    /// <summary>
    /// Container that lays out its child buttons in a swipeable row, scaling each by distance from
    /// centre and keeping the largest on top; only the selected button stays interactable while
    /// idle.
    /// </summary>
    public class BattleButtons : MonoBehaviour {
        /// <summary>
        /// The delegate event for listening for button switch events.
        /// </summary>
        public delegate void SwitchEvent(BattleButtons target, int newIndex);
        /// <summary>
        /// The event for listening for button switch events.
        /// </summary>
        public event SwitchEvent onSwitched;

        /// <summary>
        /// The delegate event for listening for energy button events.
        /// </summary>
        public delegate void EnergyButtonEvent();
        /// <summary>
        /// The event for listening for button press events.
        /// </summary>
        public event EnergyButtonEvent onPress;
        /// <summary>
        /// The event for listening for button release events.
        /// </summary>
        public event EnergyButtonEvent onRelease;
        /// <summary>
        /// The event for listening for button cancel events.
        /// </summary>
        public event EnergyButtonEvent onCancel;

        public Camera uiCamera;                             // Required reference to the main UI camera.
        public float containerWidth = 120;                  // The width of the container.
        public float minDragDistance = 5;                   // The minimum amount we've to drag before it counting.
        public float maxDragDistance = 100;                 // The maximun drag distance we allow.
        public float dragDampening = 0.5f;                  // The amount we dampen dragging by.
        public float minScale = 0.5f;                       // The minimum scale we allow children to be.
        public int selectedIndex = 1;                       // The default selected index.
        private bool buttonsEnabled = true;                 // Are buttons enabled.

        private RectTransform rectTransform;                // Reference to the container rect transform.
        private IndexedList<RectTransform> childList;       // Reference to the childre rect transforms in an IndexedList.
        private float dragDistance = 0;                     // The amount we've dragged.
        private bool dragStarted = false;                   // Determine if we've started dragging.
        private bool isTweening = false;                    // Determine if we are tweening or not.
        private bool updateOnce = false;                    // Used to update the view after tweening.
        private Tween snapBack = null;                      // A reference to the active tween snapback.
        private bool mouseDown;                             // Is the mouse currently down?  Used for determining whether we are holding down on a button.
        private bool touchDown;                             // Is the touch currently down?  Used for determining whether we are holding down on a button.

        private Vector3 mousePosition;                      // The last mouse position.  Used to calculate drag distance.
        private Vector3 touchPosition;                      // The last touch position.  Used to calculate drag distance.

        private void Awake() {
            // Make sure required instances are created.
            EventSystemManager.CreateInstance();

            // Check for a rect transform.
            rectTransform = GetComponent<RectTransform>();
            if (rectTransform == null) {
                Debug.LogError("BattleButtons should only be used on a GameObject with a RectTransform");
            }
        }

        // Use this for initialization
        private void Start() {
            // Update our container width to make sure it fits in the parent.
            containerWidth = Math.Min(containerWidth, rectTransform.rect.width * rectTransform.pivot.x);

            // Create indexed list of child rect tranforms.
            var children = new System.Collections.Generic.List<RectTransform>();
            foreach (RectTransform child in rectTransform) {
                children.Add(child);
            }
            childList = new IndexedList<RectTransform>(children);
            childList.mode = IndexedListLoopMode.CLAMP;
            childList.onIndexChange += buttonsIndexChangedHandler;

            // Set default index.
            childList.index = selectedIndex;

            // Set the long presses.
            childList.ForEach((RectTransform child) => {
                SetupLongPress(child);
            });

            EnableButtons();
        }

        // Update is called once per frame
        private void Update() {
            // handling input on Unity removes the button positions as dragging containers don't support all inputs.
            // instead get the actual input here to move the drag.
            if (Input.mousePresent || Input.touchSupported) {
                HandleInputDrag();
            }

            // Update our layout during bounce tweening, or we are currently dragging.
            if (IsDragging() || isTweening || updateOnce) {
                // Cleared on the first pass so the layout after a finished tween runs exactly one
                // more frame.
                updateOnce = false;

                // Update our offset and update layout.
                float startX = -containerWidth / 2;
                // Spacing between buttons; with one child this divides by zero, so at least two
                // children are expected. Example: width 120 and 3 children gives 60 per step.
                float modifier = containerWidth / (childList.Count - 1);
                // Shifts the row by the selected slot plus the live drag. Example: width 120, 3
                // children, selectedIndex 1, no drag gives -60 + 60 = 0.
                LayoutButtons(startX + modifier * selectedIndex + dragDistance);
                OrderChildren();

                // Buttons stay non-interactable while the row moves so a swipe does not also fire
                // a press.
                DisableButtons();
            } else {
                EnableButtons();
            }
        }

        /// <summary>
        /// Enables the buttons.
        /// </summary>
        public void EnableButtons() {
            // We're already enabled, bail.
            if (buttonsEnabled) { return; }

            // The selected slot is taken from the end of the list (Count - 1 - selectedIndex), so
            // the interactable button is the mirror of selectedIndex; with flag false it gets the
            // inverse, true.
            SetButtonsInteractable(false, true);
            buttonsEnabled = true;
        }

        /// <summary>
        /// Disables the buttons.
        /// </summary>
        public void DisableButtons() {
            // We're already disabled, bail.
            if (!buttonsEnabled) { return; }

            SetButtonsInteractable(false);
            buttonsEnabled = false;
        }

        /// <summary>
        /// Sets the interactable status of all buttons.
        /// Optionally enable the currently selected button.
        /// </summary>
        /// <param name="interactable">The state to be applied</param>
        /// <param name="enableCurrentButton">Whether to apply the state to the selected button.</param>
        public void SetButtonsInteractable(bool interactable, bool enableCurrentButton = false) {
            // Get the currently selected child, if enabled.
            RectTransform currentChild = null;
            if (enableCurrentButton) {
                // Mirrored index: with 3 children and selectedIndex 0 this picks childList[2].
                int s = childList.Count - 1 - selectedIndex;
                currentChild = childList[s];
            }

            // Hide/show all buttons
            childList.ForEach((RectTransform child) => {
                var button = child.GetComponentInChildren<UnityEngine.UI.Button>(true);

                if (button != null) {
                    // Check if button to disable is the selected button.
                    button.interactable = child != currentChild ? interactable : !interactable;
                }

                // If disabled, kill any long presses.
                if (button != null && !button.interactable) {
                    var lp = child.GetComponentInChildren<CYVANO.Common.Behaviours.ButtonLongPress>();
                    if (lp != null) {
                        // Stops an in-progress charge when its button becomes non-interactable
                        // mid-hold.
                        lp.Cancel();
                    }
                }
            });
        }

        /// <summary>
        /// Sets up the long press on the provided child.
        /// </summary>
        /// <param name="child">Child.</param>
        public void SetupLongPress(RectTransform child) {
            CYVANO.Common.Behaviours.ButtonLongPress blp = child.GetComponentInChildren<CYVANO.Common.Behaviours.ButtonLongPress>();
            if (blp == null) {
                // Falls back to a direct child named "Button"; a child with neither a
                // ButtonLongPress nor that child throws here.
                blp = child.Find("Button").gameObject.AddComponent<CYVANO.Common.Behaviours.ButtonLongPress>();
            }

            // Handlers are added each call, so calling this twice for one child raises each event
            // twice.
            blp.OnPress += () => {
                ButtonPressHandler(blp);
            };

            blp.OnRelease += (int duration) => {
                ButtonReleaseHandler(blp, duration);
            };

            blp.OnCancel += (int duration, bool ignore) => {
                ButtonCancelHandler(blp, duration);
            };
        }

        /// <summary>
        /// Check input every frame.  Since the drag functionality is part of our container, Unity messes up the position of the buttons.
        /// Instead we check in Update to get the actual input.
        /// </summary>
        private void HandleInputDrag() {
            // Determine if the mouse/touch is currently within our rect transform.
            if (Input.mousePresent) {
                // A press only counts while the pointer is inside this rect; moving out ends the
                // drag on the next frame.
                mouseDown = Input.GetMouseButton(0) && RectTransformUtility.RectangleContainsScreenPoint(rectTransform, Input.mousePosition, uiCamera);
            }

            if (Input.touchSupported) {
                // Only the first touch is followed; further fingers are ignored.
                touchDown = Input.touchCount > 0 && RectTransformUtility.RectangleContainsScreenPoint(rectTransform, Input.touches[0].position, uiCamera);
            }

            // Start the drag at the point of initial mouse-down/press.
            if ((mouseDown || touchDown) && !dragStarted) {
                if (mouseDown) {
                    // Records the start point once per drag so dragDistance is measured from where
                    // the press began, not from the last frame.
                    mousePosition = Input.mousePosition;
                }
                if (touchDown) {
                    touchPosition = Input.touches[0].position;
                }
                dragStarted = true;
            }

            // Update the drag distance accummulated and move our boxes accordingly.
            if ((mouseDown || touchDown) && dragStarted) {
                // I'm just hardcoding the ration for the main battle screen for now.
                float ratio = 414f / Screen.width;

                if (mouseDown) {
                    // The screen delta is scaled to a 414-unit-wide reference width so drag length
                    // matches across screen sizes.
                    dragDistance = (Input.mousePosition.x - mousePosition.x) * ratio;
                }
                if (touchDown) {
                    dragDistance = (Input.touches[0].position.x - touchPosition.x) * ratio;
                }

                // Dampening and clamping.
                dragDistance = Mathf.Clamp(dragDistance * dragDampening, -maxDragDistance, maxDragDistance);
            }

            // Check if we have released and thus end the drag.
            if (!mouseDown && !touchDown && dragStarted) {
                dragStarted = false;
                // Runs once on the frame both inputs go up, converting the drag into an index
                // step.
                EndDrag();
            }
        }

        /// <summary>
        /// Lays out the buttons in the container.
        /// </summary>
        /// <param name="offset">Offset.</param>
        protected void LayoutButtons(float offset = 0) {
            // Offset the positioning of the buttons based on the total width, and the selected index.
            float startX = -containerWidth / 2;
            float modifier = containerWidth / (childList.Count - 1);

            for (int i = 0, l = childList.Count; i < l; i++) {
                RectTransform child = childList[i];

                // Position the button based on container width and current index.
                child.anchoredPosition = new Vector3(startX + modifier * i + offset, 0, 0);

                // Scale both x and y axis depending on offset from center.  Clamped to a minimum of 0.5f.
                float scale = minScale + (1 - Mathf.Abs(child.anchoredPosition.x / containerWidth));
                // Keeps far buttons from shrinking below minScale; at the centre scale is minScale
                // + 1, e.g. 1.5 with the default.
                scale = Mathf.Max(minScale, scale);
                child.localScale = new Vector3(scale, scale, 1);
            }
        }

        /// <summary>
        /// Orders the children rect transforms so that the youngest sibling is the selected index.
        /// </summary>
        protected void OrderChildren() {
            // Convert the child list to an array so we can sort it.
            RectTransform[] array = childList.ToArray();
            // Ascending scale order, so the largest, centred button ends up last and is drawn on
            // top.
            Array.Sort(array, delegate(RectTransform b1, RectTransform b2) {
                return b1.localScale.y.CompareTo(b2.localScale.y);
            });

            // Use SetAsLastSibling to order them in the hierarchy.
            for (int i = 0, l = array.Length; i < l; i++) {
                array[i].SetAsLastSibling();
            }
        }

        /// <summary>
        /// Determines whether we are currently dragging left or right, and by how much.
        /// </summary>
        /// <returns><c>true</c> if this instance is dragging; otherwise, <c>false</c>.</returns>
        protected bool IsDragging() {
            // Drags shorter than minDragDistance in either direction do not count as dragging.
            return dragStarted && !(dragDistance > -minDragDistance && dragDistance < minDragDistance);
        }

        /// <summary>
        /// Ends the drag by figuring out which button we're closest to based on total drag distance.
        /// </summary>
        protected void EndDrag() {
            // Calculate our button width.
            float buttonWidth = containerWidth / (childList.Count - 1);

            // Ignore if we haven't moved by the minimum drag distance.
            if (dragDistance > -minDragDistance && dragDistance < minDragDistance) {
            } else if (dragDistance > minDragDistance) {
                // Increment index by clamp (can't exceed total).
                if (childList.index + 1 < childList.Count) {
                    // Subtracting one button width keeps the row visually still while the index
                    // moves, so the tween starts from the current spot; skipped at the end because
                    // the clamped list will not move.
                    dragDistance -= buttonWidth;
                }
                // The list is in CLAMP mode, so stepping past either end leaves the index
                // unchanged.
                childList.index++;
            } else if (dragDistance < -minDragDistance) {
                // Decrement index by clamp.
                if (childList.index - 1 >= 0) {
                    dragDistance += buttonWidth;
                }
                childList.index--;
            }

            // Tween to the new index.
            TweenToIndex();
        }

        /// <summary>
        /// Tweens to the provided index.
        /// </summary>
        /// <param name="duration">Duration.</param>
        protected void TweenToIndex(float duration = 0.28f) {
            // Stop any tween in progress.
            if (snapBack != null) {
                // Killing the old tween first stops two tweens writing dragDistance at once.
                snapBack.Kill();
            }

            // Set the tween.
            snapBack = DOTween.To(x => dragDistance = x, dragDistance, 0, duration).SetEase(Ease.InCubic)
                .OnPlay(() => {
                    isTweening = true;
                })
                .OnComplete(() => {
                    isTweening = false;
                    // One final layout runs after completion so the row settles exactly at offset
                    // zero.
                    updateOnce = true;
                })
                .Play();
        }

        /// <summary>
        /// Handles the buttons index changing.
        /// </summary>
        /// <param name="newIndex">New index.</param>
        /// <param name="oldIndex">Old index.</param>
        /// <param name="list">The list.</param>
        private void buttonsIndexChangedHandler(int newIndex, int oldIndex, IndexedList<RectTransform> list) {
            // Update selection and tween.
            selectedIndex = newIndex;

            // Refreshes which button is interactable before listeners hear of the switch.
            SetButtonsInteractable(false, true);

            // Dispatch the switched event.
            if (onSwitched != null) {
                onSwitched(this, selectedIndex);
            }
            TweenToIndex();
        }

        /// <summary>
        /// Handles the button press event.
        /// </summary>
        /// <param name="target">Target.</param>
        private void ButtonPressHandler(CYVANO.Common.Behaviours.ButtonLongPress target) {
            if (onPress != null) {
                onPress();
            }
        }

        /// <summary>
        /// Handles the button release event.
        /// </summary>
        /// <param name="target">Target.</param>
        /// <param name="duration">Duration.</param>
        private void ButtonReleaseHandler(CYVANO.Common.Behaviours.ButtonLongPress target, int duration) {
            if (onRelease != null) {
                onRelease();
            }
        }

        /// <summary>
        /// Handles the button cancel event.
        /// </summary>
        /// <param name="target">Target.</param>
        /// <param name="duration">Duration.</param>
        private void ButtonCancelHandler(CYVANO.Common.Behaviours.ButtonLongPress target, int duration) {
            if (onCancel != null) {
                onCancel();
            }
        }
    }
}
