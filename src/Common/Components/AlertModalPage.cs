using System.Collections;

using UnityEngine;
using UnityEngine.UI;

using CYVANO.API.Model;

namespace CYVANO.Common.Components
{
    /// <summary>
    /// The alert that PageManager.CreateAlert presents: the alert's type and message, dismissed
    /// after the alert's seconds when these are above zero.
    /// </summary>
    public class AlertModalPage : ModalPage
    {
        public Text typeText;
        public Text messageText;

        private Coroutine dismissTimer;

        public override void OnViewPreLoad()
        {
            typeText = typeText != null ? typeText : transform.Find("TypeText").GetComponent<Text>();
            messageText = messageText != null ? messageText : transform.Find("MessageText").GetComponent<Text>();
        }

        public override void OnViewWillEnter(object data)
        {
            Alert alert = data as Alert;
            typeText.text = alert.type.ToString();
            messageText.text = alert.message;

            // A new alert shown over an open one gets its own time.
            if (dismissTimer != null) StopCoroutine(dismissTimer);
            dismissTimer = alert.dismissAfterSeconds > 0f ? StartCoroutine(DismissAfter(alert.dismissAfterSeconds)) : null;
        }

        private IEnumerator DismissAfter(float seconds)
        {
            yield return new WaitForSeconds(seconds);
            dismissTimer = null;
            Dismiss();
        }
    }
}
