/*
 * Times how long a pointer is held on this object and reports it through OnPress, OnRelease and
 * OnCancel, in whole milliseconds measured with DateTime.Now. A press registers the button with
 * the shared ButtonLongPressRegistry; release, pointer exit, Cancel and Abort unregister it. The
 * registry's count is therefore the number of buttons held, and a monoTouch button refuses to
 * start while that count is nonzero. When canPress is false, presses are still registered, but
 * nothing is timed and no events are raised.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using CYVANO.Common.DesignPatterns;

namespace CYVANO.Common.Behaviours {
    
    public class ButtonLongPress : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler {
        public delegate void OnPressEvent();
        public delegate void OnReleaseEvent(int timeMs);
        /// <summary>
        /// ignore is false for a cancel caused by leaving the button or by Cancel, and true for
        /// Abort, which also passes 0 ms.
        /// </summary>
        public delegate void OnCancelEvent(int timeMs, bool ignore);
        
        public event ButtonLongPress.OnPressEvent OnPress;
        public event ButtonLongPress.OnReleaseEvent OnRelease;
        public event ButtonLongPress.OnCancelEvent OnCancel;

        private ButtonLongPressRegistry registry;

        private DateTime start;
        /// <summary>
        /// True from an accepted press until its release, exit, Cancel or Abort. It blocks a second
        /// OnPress and stops release events for presses that were refused.
        /// </summary>
        private bool pressed;

        [Tooltip("Specify whether this button can be pressed while other buttons using long press are pressed.\nChecked = only one button at a time\nUnchecked = multiple buttons at the same time")]
        public bool monoTouch = true;
        public bool canPress = true;

        void Start() {
            this.registry = ButtonLongPressRegistry.instance;
        }
        
        public void OnPointerDown(PointerEventData eventData) {
            if(canPress) {
                //check for button.interactable = false
                if(base.GetComponent<Button>() != null && !base.GetComponent<Button>().interactable) {
                    return;
                }

                // dont react again if this button is already pressed
                if(this.pressed) {
                    return;
                }

                // if monotouch, dont react if any other buttons are pressed
                if(this.monoTouch && registry.PressedCount() != 0) {
                    return;
                }

                // react
                this.start = DateTime.Now;
                this.pressed = true;

                if(this.OnPress != null) {
                    this.OnPress();
                }
            } else {
                // Not timed and raises no event, but still registered, so monoTouch buttons treat
                // it as held.
                this.pressed = true;
            }

            // register this button
            this.registry.Register(this);
        }

        public void OnPointerExit(PointerEventData eventData) {
            if(canPress) {
                //check for button.interactable = false
                if(base.GetComponent<Button>() != null && !base.GetComponent<Button>().interactable) {
                    this.pressed = false;
                    this.registry.Unregister(this);
                    return;
                }

                if(!this.pressed) {
                    return;
                }
                
                // Example: leaving 1.5 s after the press raises OnCancel(1500, false).
                int cancelTimeMs = (int)(DateTime.Now - this.start).TotalMilliseconds;

                if(this.OnCancel != null) {
                    this.OnCancel(cancelTimeMs, false);
                }
            }

            // reset and unregister
            this.pressed = false;
            this.registry.Unregister(this);
        }

        public void OnPointerUp(PointerEventData eventData) {
            if(canPress) {
                //check for button.interactable = false
                if(base.GetComponent<Button>() != null && !base.GetComponent<Button>().interactable) {
                    this.pressed = false;
                    this.registry.Unregister(this);
                    return;
                }

                if(!this.pressed) {
                    return;
                }
                    
                int releaseTimeMs = (int)(DateTime.Now - this.start).TotalMilliseconds;

                if(this.OnRelease != null) {
                    this.OnRelease(releaseTimeMs);
                }
            }

            // reset and unregister
            this.pressed = false;
            this.registry.Unregister(this);
        }

        /// <summary>
        /// Milliseconds elapsed in the current press, for polling while held. Returns 0 when the
        /// button is not held or when canPress is false.
        /// </summary>
        public int PressedTime() {
            if(!this.pressed || !this.canPress) {
                return 0;
            }

            return (int)(DateTime.Now - this.start).TotalMilliseconds;
        }

        public void Cancel() {
            if(!this.pressed || !this.canPress) {
                return;
            }

            int cancelTimeMs = (int)(DateTime.Now - this.start).TotalMilliseconds;
            
            // pressed is cleared before OnCancel runs, so handlers see the button as released; it
            // is unregistered afterwards.
            this.pressed = false;

            if(this.OnCancel != null) {
                this.OnCancel(cancelTimeMs, false);
            }

            this.registry.Unregister(this);
        }

        /// <summary>
        /// Unlike Cancel, this runs even when nothing is held and raises OnCancel(0, true) on every
        /// call.
        /// </summary>
        public void Abort() {
            this.pressed = false;

            if(this.OnCancel != null) {
                this.OnCancel(0, true);
            }

            this.registry.Unregister(this);
        }
    }
}
