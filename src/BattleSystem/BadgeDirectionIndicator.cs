/*
 * Lights one of four arrow images to show which way a camera pivot must turn to face the rotation
 * of a target pivot. Start finds the arrows among its children and hides them. SetCameraPivot and
 * SetTargetPivot supply the two transforms, and until both are set Update leaves the arrows as
 * they are. Each frame it compares the yaw and pitch differences against a 10 degree dead zone.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CYVANO.BattleSystem
{
    public class BadgeDirectionIndicator : MonoBehaviour
    {
        public Image up;
        public Image right;
        public Image down;
        public Image left;

        public Transform cameraPivot;
        public Transform targetPivot;

        /// <summary>
        /// Turning an arrow off only drops its alpha to zero, so the image stays active and just
        /// becomes invisible.
        /// </summary>
        public Color32 onColor = new Color32(255, 255, 255, 255);
        public Color32 offColor = new Color32(255, 255, 255, 0);

        // Use this for initialization
        void Start()
        {
            // Replaces any images assigned in the inspector, and a child named Up, Right, Down or
            // Left must exist or this throws.
            up = transform.Find("Up").GetComponent<Image>();
            right = transform.Find("Right").GetComponent<Image>();
            down = transform.Find("Down").GetComponent<Image>();
            left = transform.Find("Left").GetComponent<Image>();

            up.color = offColor;
            right.color = offColor;
            down.color = offColor;
            left.color = offColor;
        }

        // Update is called once per frame
        void Update()
        {
            if (cameraPivot != null && targetPivot != null)
            {
                Vector3 cam = cameraPivot.rotation.eulerAngles;
                Vector3 target = targetPivot.rotation.eulerAngles;

                // The yaw difference is wrapped into -180..180 so the shorter way round wins:
                // camera 350 and target 10 give 340, which wraps to -20.
                float xAngle = (Mathf.Abs(cam.y) - Mathf.Abs(target.y));
                if (xAngle < -180f)
                {
                    xAngle += 360f;
                }
                if (xAngle > 180f)
                {
                    xAngle -= 360f;
                }

                float yAngle = (Mathf.Abs(cam.x) - Mathf.Abs(target.x));
                if (yAngle < -180f)
                {
                    yAngle += 360f;
                }
                if (yAngle > 180f)
                {
                    yAngle -= 360f;
                }

                // Differences within 10 degrees either way light nothing, while the -20 from the
                // example lights only the right arrow.
                if (xAngle < -10f)
                {
                    right.color = onColor;
                }
                else
                {
                    right.color = offColor;
                }
                if (xAngle > 10f)
                {
                    left.color = onColor;
                }
                else
                {
                    left.color = offColor;
                }

                if (yAngle < -10f)
                {
                    down.color = onColor;
                }
                else
                {
                    down.color = offColor;
                }
                if (yAngle > 10f)
                {
                    up.color = onColor;
                }
                else
                {
                    up.color = offColor;
                }
            }
        }

        public void SetCameraPivot(GameObject camera)
        {
            cameraPivot = camera.transform;
        }

        public void SetTargetPivot(GameObject target)
        {
            targetPivot = target.transform;
        }
    }
}
