/*
 * Drives a beacon model through a two-stage unfold and fold animation and a swipe-to-spin
 * interaction. Start finds the child transforms and stores their current scene poses as the
 * expanded end pose. It then derives a collapsed start pose from them, and Update lerps between
 * the two poses with transition values in 0..1, chosen by animationPhase. Once the beacon is
 * expanded, one fast horizontal swipe sets off a spin that ramps up to maxTargetVelocity, shows
 * the logo lightning past half speed, winds down, and on stopping sets animate so the beacon folds
 * itself away. The spin speed is passed to the rotator's Hover component, and progress is reported
 * through beaconStateChanged as "used" and "completed".
 */
using CYVANO.Common.Audio;
using CYVANO.Common.DesignPatterns;
using UnityEngine;
using UnityEngine.UI;

namespace CYVANO.Common.Behaviours {
    public class BeaconControl : MonoBehaviour {
        public delegate void BeaconState(string state);

        /// <summary>
        /// Raised with "used" when a swipe starts the spin and with "completed" once the spin has
        /// slowed below a tenth of maxTargetVelocity.
        /// </summary>
        public event BeaconState beaconStateChanged;

        /// <summary>
        /// Start reassigns every public reference by name lookup, so values set in the inspector
        /// are replaced.
        /// </summary>
        [Header("Base components:")]
        public Camera beaconCamera;
        public Transform logo;
        public Transform logoLightning;
        public Transform bottom;
        public Transform top;
        public Transform rotator;
        public Hover rotatorScript;
        public Button toggleButton;
        public Text toggleButtonText;


        [Header("Left side elements:")]
        public Transform leftHinge;
        public Transform leftEmitter;
        public Transform leftReceiver;
        public Transform leftLaser;
        public Transform leftShield;
        
        [Header("Right side elements:")]
        public Transform rightHinge;
        public Transform rightEmitter;
        public Transform rightReceiver;
        public Transform rightLaser;
        public Transform rightShield;

        /// <summary>
        /// Start reads the end values from the scene and derives the start values from them, so the
        /// model has to be placed in its expanded pose in the scene.
        /// </summary>
        Vector3 logoStartScale;
        Vector3 logoEndScale;
        Vector3 logoStartPosition;
        Vector3 logoEndPosition;
        
        Vector3 topStartPosition;
        Vector3 topEndPosition;
        Vector3 leftShieldStartPosition;
        Vector3 leftShieldEndPosition;
        Vector3 rightShieldStartPosition;
        Vector3 rightShieldEndPosition;

        Vector3 leftEmitterStartRotation;
        Vector3 leftEmitterEndRotation;

        Vector3 rightEmitterStartRotation;
        Vector3 rightEmitterEndRotation;

        
        /// <summary>
        /// Each value is clamped to 0..1, where 0 is the start pose and 1 the end pose.
        /// </summary>
        float topTransitionValue = 0f;
        float shieldTransitionValue = 0f;
        float logoTransitionValue = 0f;

        /// <summary>
        /// Stage progress per second: at 1, each fold stage takes about a second, and the
        /// lightning, which runs at four times this rate, takes about a quarter second.
        /// </summary>
        float animationSpeed = 1f;

        /// <summary>
        /// Collapsed and Expanded are resting phases. Base and Shield are the two moving stages,
        /// run forward by Activate and backward by Deactivate.
        /// </summary>
        public AnimationPhase animationPhase;
        /// <summary>
        /// Set at the end of Start so that OnEnable, which Unity calls before the first Start, does
        /// not reset the pose before the transforms have been found.
        /// </summary>
        bool started = false;

        [Header("Current state:")]
        public bool active = false;
        public bool animate = false;

        /// <summary>
        /// used is set by the first qualifying swipe and blocks further touch input. completed is
        /// set when the spin has stopped, which ends HandleShieldRotation.
        /// </summary>
        public bool used;
        public bool completed;

        /// <summary>
        /// Speeds in degrees per second, as passed to Hover.rotateSpeed. targetVelocity is
        /// ±maxTargetVelocity while spinning up and 0 while winding down; incrementor is the
        /// per-frame step of currentVelocity.
        /// </summary>
        public float maxTargetVelocity = 1000f;
        public float targetVelocity;

        public float incrementor = 1f;
        public float currentVelocity;

        /// <summary>
        /// Touch position from the previous frame, relative to the beacon's screen origin. It is
        /// null when no single touch is in progress, so the first frame of a touch gives a zero
        /// delta.
        /// </summary>
        public Vector2? previousDirectionVector;

        /// <summary>
        /// Makes the "completed" event fire once per spin; it is cleared when a swipe starts a new
        /// spin.
        /// </summary>
        public bool changedState;


        void Start() {
            // Prefers a camera named BeaconCamera and falls back to Main Camera for projecting the
            // beacon's origin onto the screen.
            beaconCamera = (GameObject.Find("BeaconCamera") ?? GameObject.Find("Main Camera")).GetComponent<Camera>();
            logo = transform.Find("RR_Logo");
            logoLightning = logo.Find("Lightning");
            bottom = transform.Find("Tower/Bottom");
            top = transform.Find("Tower/Top");
            rotator = top.Find("Rotator");
            rotatorScript = rotator.GetComponent<Hover>();
            // The toggle button and its label are optional; without them a transition starts only
            // when animate is set.
            toggleButton = GameObject.Find("ToggleButton") != null ? GameObject.Find("ToggleButton").GetComponent<Button>() : null;
            toggleButtonText = GameObject.Find("ToggleButtonText") != null ? GameObject.Find("ToggleButtonText").GetComponent<Text>() : null;

            leftHinge = rotator.Find("LeftHinge");
            leftEmitter = rotator.Find("Left");
            leftShield = leftEmitter.Find("Shield");
            leftReceiver = leftShield.Find("Receiver");
            leftLaser = leftShield.Find("Laser");
            
            rightHinge = rotator.Find("RightHinge");
            rightEmitter = rotator.Find("Right");
            rightShield = rightEmitter.Find("Shield");
            rightReceiver = rightShield.Find("Receiver");
            rightLaser = rightShield.Find("Laser");

            // The lightning starts at zero scale and 2.5 units lower, so it grows and rises into
            // place.
            logoEndScale = logoLightning.transform.localScale;
            logoStartScale = new Vector3(0f, 0f, 0f);

            logoEndPosition = logoLightning.transform.localPosition;
            logoStartPosition = new Vector3(logoEndPosition.x, -2.5f, logoEndPosition.z);

            topEndPosition = top.transform.localPosition;
            // The top starts at local y 1.79, the shields at y 0, and each emitter is tilted 5
            // degrees further on z.
            topStartPosition = new Vector3(topEndPosition.x, 1.79f, topEndPosition.z);

            leftShieldEndPosition = leftShield.transform.localPosition;
            leftShieldStartPosition = new Vector3(leftShieldEndPosition.x, 0f, leftShieldEndPosition.z);
            
            rightShieldEndPosition = rightShield.transform.localPosition;
            rightShieldStartPosition = new Vector3(rightShieldEndPosition.x, 0f, rightShieldEndPosition.z);

            leftEmitterEndRotation = leftEmitter.transform.localRotation.eulerAngles;
            leftEmitterStartRotation = new Vector3(leftEmitterEndRotation.x, leftEmitterEndRotation.y, leftEmitterEndRotation.z + 5);

            rightEmitterEndRotation = rightEmitter.transform.localRotation.eulerAngles;
            rightEmitterStartRotation = new Vector3(rightEmitterEndRotation.x, rightEmitterEndRotation.y, rightEmitterEndRotation.z + 5);

            started = true;
            // Must come after the pose capture above, because the reset writes the start values.
            SetInitialState();

            if(toggleButton != null) {
                // A click only starts a transition; a click during one is ignored, and Update
                // picks the direction from active.
                toggleButton.onClick.AddListener(() => {
                    if(!animate) {
                        this.animate = true;
                    }
                });
            }
        }

        void OnEnable() {
            // Re-enabling returns the beacon to collapsed and drops any spin or animation in
            // progress.
            if(started) {
                SetInitialState();
            }
        }

        void Update() {
            // Refreshed every frame to show the action a click would take.
            if(!active) {
                if(toggleButtonText != null) {
                    toggleButtonText.text = "Activate";
                }
            } else {
                if(toggleButtonText != null) {
                    toggleButtonText.text = "Deactivate";
                }
            }

            // Touch and spin run every frame whatever animate is; touch input is ignored until the
            // beacon is active.
            HandleTouchInput();
            HandleShieldRotation();

            // active flips only when a transition finishes, so during a transition this keeps
            // choosing the same direction. The phase changes below turn a resting phase into the
            // first moving stage of that direction.
            if(!animate) {
                return;
            }

            if(!active) {
                if(this.animationPhase == AnimationPhase.Collapsed) {
                    this.animationPhase = AnimationPhase.Base;
                }
                Activate();
            } else {
                if(this.animationPhase == AnimationPhase.Expanded) {
                    this.animationPhase = AnimationPhase.Shield;
                }
                Deactivate();
            }
        }

        /// <summary>
        /// Unfolds in two stages: the top rises while shieldTransitionValue stays at 0, then the
        /// shields slide out and the emitters untilt. The clamp makes each stage end exactly at 1,
        /// which the equality checks depend on.
        /// </summary>
        void Activate() {
            switch(this.animationPhase) {
                case AnimationPhase.Base:
                    topTransitionValue += animationSpeed * Time.deltaTime;
                    topTransitionValue = Mathf.Clamp(topTransitionValue, 0f, 1f);

                    if(topTransitionValue == 1) {
                        this.animationPhase = AnimationPhase.Shield;
                    }

                    break;
                case AnimationPhase.Shield:
                shieldTransitionValue += animationSpeed * Time.deltaTime;
                    shieldTransitionValue = Mathf.Clamp(shieldTransitionValue, 0f, 1f);

                    if(shieldTransitionValue == 1) {
                        animate = false;
                        active = true;
                        this.animationPhase = AnimationPhase.Expanded;
                        
                        // The idle sound starts only once the beacon is fully expanded, and
                        // Deactivate stops it at full collapse.
                        Singleton<AudioManager>.instance.Play(Sounds.BEACON_IDLE, true);
                    }

                    break;
            }

            // Every part is rewritten each frame from both values, so the stage that is not moving
            // holds its pose.
            top.localPosition = Vector3.Lerp(topStartPosition, topEndPosition, topTransitionValue);
            
            leftShield.localPosition = Vector3.Lerp(leftShieldStartPosition, leftShieldEndPosition, shieldTransitionValue);
            rightShield.localPosition = Vector3.Lerp(rightShieldStartPosition, rightShieldEndPosition, shieldTransitionValue);

            leftEmitter.localRotation = Quaternion.Euler(Vector3.Lerp(leftEmitterStartRotation, leftEmitterEndRotation, shieldTransitionValue));
            rightEmitter.localRotation = Quaternion.Euler(Vector3.Lerp(rightEmitterStartRotation, rightEmitterEndRotation, shieldTransitionValue));
        }

        /// <summary>
        /// Runs Activate in reverse order: the shields retract first, then the top lowers. Only the
        /// final stage sets active to false and the phase to Collapsed.
        /// </summary>
        void Deactivate() {
            switch(this.animationPhase) {
                case AnimationPhase.Base:
                    topTransitionValue -= animationSpeed * Time.deltaTime;
                    topTransitionValue = Mathf.Clamp(topTransitionValue, 0f, 1f);

                    if(topTransitionValue == 0) {
                        animate = false;
                        active = false;
                        this.animationPhase = AnimationPhase.Collapsed;

                        Singleton<AudioManager>.instance.Stop(Sounds.BEACON_IDLE);
                    }

                    break;
                case AnimationPhase.Shield:
                    shieldTransitionValue -= animationSpeed * Time.deltaTime;
                    shieldTransitionValue = Mathf.Clamp(shieldTransitionValue, 0f, 1f);

                    if(shieldTransitionValue == 0) {
                        this.animationPhase = AnimationPhase.Base;
                    }

                    break;
            }

            top.localPosition = Vector3.Lerp(topStartPosition, topEndPosition, topTransitionValue);
            
            leftShield.localPosition = Vector3.Lerp(leftShieldStartPosition, leftShieldEndPosition, shieldTransitionValue);
            rightShield.localPosition = Vector3.Lerp(rightShieldStartPosition, rightShieldEndPosition, shieldTransitionValue);

            leftEmitter.localRotation = Quaternion.Euler(Vector3.Lerp(leftEmitterStartRotation, leftEmitterEndRotation, shieldTransitionValue));
            rightEmitter.localRotation = Quaternion.Euler(Vector3.Lerp(rightEmitterStartRotation, rightEmitterEndRotation, shieldTransitionValue));
        }

        /// <summary>
        /// Called every frame while the spin is above half of maxTargetVelocity, so the lightning
        /// appears fully in about a quarter second; the sound is requested on each call.
        /// </summary>
        void ActivateLightning() {
            logoTransitionValue += (animationSpeed * 4f) * Time.deltaTime;
            logoTransitionValue = Mathf.Clamp(logoTransitionValue, 0f, 1f);

            logoLightning.localScale = Vector3.Lerp(logoStartScale, logoEndScale, logoTransitionValue);
            logoLightning.localPosition = Vector3.Lerp(logoStartPosition, logoEndPosition, logoTransitionValue);

            Singleton<AudioManager>.instance.Play(Sounds.BEACON_PULSING_ENERGY_LOOP, false);
        }

        /// <summary>
        /// Called every frame while winding down below a tenth of maxTargetVelocity, shrinking the
        /// lightning back to zero scale below the logo.
        /// </summary>
        void DeactivateLightning() {
            logoTransitionValue -= (animationSpeed * 4f) * Time.deltaTime;
            logoTransitionValue = Mathf.Clamp(logoTransitionValue, 0f, 1f);

            logoLightning.localScale = Vector3.Lerp(logoStartScale, logoEndScale, logoTransitionValue);
            logoLightning.localPosition = Vector3.Lerp(logoStartPosition, logoEndPosition, logoTransitionValue);

            Singleton<AudioManager>.instance.Stop(Sounds.BEACON_PULSING_ENERGY_LOOP);
        }

        /// <summary>
        /// Hover's speed is set to 0 so the rotator stays still until a swipe, and Hover stays
        /// enabled so the rotator keeps bobbing.
        /// </summary>
        void SetInitialState() {
            active = false;
            used = false;
            completed = false;
            incrementor = 1f;
            targetVelocity = 0f;
            currentVelocity = 0f;
            animate = false;
            animationPhase = AnimationPhase.Collapsed;
            topTransitionValue = shieldTransitionValue = logoTransitionValue = 0f;

            logoLightning.localScale = logoStartScale;
            logoLightning.localPosition = logoStartPosition;
            top.localPosition = topStartPosition;
            leftShield.localPosition = leftShieldStartPosition;
            rightShield.localPosition = rightShieldStartPosition;
            leftEmitter.localRotation = Quaternion.Euler(leftEmitterStartRotation);
            rightEmitter.localRotation = Quaternion.Euler(rightEmitterStartRotation);
            rotatorScript.rotateSpeed = currentVelocity;
            rotatorScript.enabled = true;
        }

        /// <summary>
        /// Turns a single touch into either a manual twist or a spin start, using only the
        /// horizontal movement since the previous frame.
        /// </summary>
        void HandleTouchInput() {
            if(used || !active) {
                return;
            }

            if(Input.touchCount == 1) {
                Touch touch = Input.GetTouch(0);

                // Positions are measured from the screen projection of the world point (0, 0,
                // beacon z), and only their frame-to-frame difference is used.
                Vector2 origin = beaconCamera.WorldToScreenPoint(new Vector3(0f, 0f, this.transform.position.z));
                Vector2 directionVector = touch.position - origin;

                if(!previousDirectionVector.HasValue) {
                    previousDirectionVector = directionVector;
                }

                Vector2 currentDirectionVector = directionVector - previousDirectionVector.Value;

                previousDirectionVector = directionVector;

                // A move of 30 pixels or more in one frame counts as a swipe. Example: dx 60 gives
                // currentVelocity -300, incrementor clamp(20, 1, 15) = 15 and targetVelocity
                // -1000. At dx 200 or more the start speed reaches 1000 or more, so the ramp-up is
                // skipped.
                if(currentDirectionVector.x >= 30f) {
                    targetVelocity = -maxTargetVelocity;
                    currentVelocity = -(Mathf.Abs(Mathf.Clamp(currentDirectionVector.x, 0f, 250f)) * 5f);
                    incrementor = Mathf.Clamp((Mathf.Abs(currentVelocity) / 15f), 1f, 15f);
                    used = true;
                    changedState = false;

                    if(beaconStateChanged != null) {
                        beaconStateChanged("used");
                    }
                } else if(currentDirectionVector.x <= -30f) {
                    targetVelocity = maxTargetVelocity;
                    currentVelocity = Mathf.Abs(Mathf.Clamp(currentDirectionVector.x, -250f, 0f)) * 5f;
                    incrementor = Mathf.Clamp((currentVelocity / 15f), 1f, 15f);
                    used = true;
                    changedState = false;

                    if(beaconStateChanged != null) {
                        beaconStateChanged("used");
                    }
                } else {
                    // Smaller moves twist the rotator directly, one degree per pixel, against the
                    // finger's x direction.
                    rotator.transform.Rotate(0f, -currentDirectionVector.x, 0f);
                }
            } else {
                // Lifting the finger or adding a second one clears the stored position, so the
                // next touch starts fresh.
                previousDirectionVector = null;
            }
        }

        /// <summary>
        /// Moves currentVelocity by incrementor each frame toward targetVelocity and rounds it to a
        /// whole number. Hover receives the speed from before each step.
        /// </summary>
        void HandleShieldRotation() {
            if(!used) {
                return;
            }

            if(completed) {
                return;
            }

            // Ramp-up: incrementor grows by 6 per second, so the climb speeds up over time.
            // Example: from 300 with incrementor 15, the next frames give 315 and then about 330.
            if(Mathf.Abs(currentVelocity) < Mathf.Abs(targetVelocity)) {
                int sign = targetVelocity < 0f? -1 : 1;

                rotatorScript.rotateSpeed = currentVelocity;
                currentVelocity = Mathf.Round(Mathf.Clamp(Mathf.Abs(currentVelocity) + incrementor, 0f, 10000f) * sign);
                incrementor = Mathf.Clamp(incrementor + 6f * Time.deltaTime, 1f, 1000f);
                Singleton<AudioManager>.instance.Play(Sounds.BEACON_CHARGE_UP, false);

                if(Mathf.Abs(currentVelocity) / Mathf.Abs(maxTargetVelocity) > 0.5f) {
                    ActivateLightning();
                }
            } else if(Mathf.Abs(currentVelocity) > Mathf.Abs(targetVelocity)){
                // The sign comes from the spin itself because the target is now 0. incrementor
                // shrinks by 4 per second but never below 1, so the speed always reaches 0.
                int sign = currentVelocity < 0f? -1 : 1;

                rotatorScript.rotateSpeed = currentVelocity;

                Singleton<AudioManager>.instance.Play(Sounds.BEACON_CHARGE_DOWN, false);

                currentVelocity = Mathf.Round(Mathf.Clamp(Mathf.Abs(currentVelocity) - incrementor, 0f, 10000f) * sign);
                incrementor = Mathf.Clamp(incrementor - 4f * Time.deltaTime, 1f, 1000f);

                // Below 10% of maxTargetVelocity (100 by default), the lightning retracts and
                // "completed" is reported once.
                if(Mathf.Abs(currentVelocity) / Mathf.Abs(maxTargetVelocity) < .1f) {
                    DeactivateLightning();

                    if(beaconStateChanged != null && !changedState) {
                        beaconStateChanged("completed");
                        changedState = true;
                    }
                }
            }

            // Reaching the cap sets the target to 0, so the following frames wind the spin down;
            // any overshoot from the last step is kept.
            if(Mathf.Abs(targetVelocity) == Mathf.Abs(maxTargetVelocity) && Mathf.Abs(currentVelocity) >= Mathf.Abs(targetVelocity)) {
                targetVelocity = 0f;
                DesignPatterns.Singleton<AudioManager>.instance.Play(Sounds.BEACON_CHARGE_DISCHARGE, false);
            } else if(targetVelocity == 0f && Mathf.Abs(currentVelocity) <= Mathf.Abs(targetVelocity)) {
                rotatorScript.rotateSpeed = 0f;
                this.completed = true;
                this.animate = true;
            }
        }
    }
}
