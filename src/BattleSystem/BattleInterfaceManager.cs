/*
 * Fades a CanvasGroup toward shown or hidden and runs an optional callback once when the fade
 * nears its target. Show and Hide set the target and store the callback, and Update fires it and
 * then clears it.
 */
namespace CYVANO.BattleSystem
{
    using System;
    using UnityEngine;

    public class BattleInterfaceManager : MonoBehaviour
    {
        private CanvasGroup canvasGroup;
        private Action cb;
        public float targetOpacity = 1;

        private void Start()
        {
            canvasGroup = GetComponent<CanvasGroup>();
            cb = () => { };
        }

        private void Update()
        {
            canvasGroup.alpha = Mathf.Lerp(canvasGroup.alpha, targetOpacity, 0.2f);
            // Adding 0.25 before rounding counts the fade as done once alpha is above about 0.25
            // for a target of 1, or at or below 0.25 for a target of 0.
            if (Mathf.Round(canvasGroup.alpha + 0.25f) == targetOpacity && cb != null)
            {
                cb();
                cb = null;
            }
        }

        public void Hide(Action cb = null)
        {
            if (cb != null)
            {
                this.cb = cb;
            }
            targetOpacity = 0;
        }

        public void Show(Action cb = null)
        {
            if (cb != null)
            {
                this.cb = cb;
            }
            targetOpacity = 1;
        }
    }
}
