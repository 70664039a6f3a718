/*
 * Shows a fixed message in a child text that is hidden at Awake, and hides it showTime seconds
 * after the latest Notify.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CYVANO.MapSystem
{
    /// <summary>
    /// Shows the "badge nearby" notice on the map for a few seconds.
    /// </summary>
    public class MapNotificationBehaviour : MonoBehaviour
    {
        public string message = "A badge is nearby!";
        public float showTime = 3f;
        public Text notificationText;

        void Awake()
        {
            // Falls back to the child named NotificationText when no text was assigned.
            notificationText = notificationText != null ? notificationText : transform.Find("NotificationText").GetComponent<Text>();
            notificationText.gameObject.SetActive(false);
        }

        public void Notify()
        {
            notificationText.text = message;
            notificationText.gameObject.SetActive(true);
            // Cancelling the pending Hide makes a repeated notice restart the countdown instead of
            // hiding early.
            CancelInvoke(nameof(Hide));
            Invoke(nameof(Hide), showTime);
        }

        void Hide()
        {
            notificationText.gameObject.SetActive(false);
        }
    }
}
