using UnityEngine;

using DG.Tweening;

namespace CYVANO.Common.Navigation
{
    public static class Transitions
    {
        /// <summary>
        /// A page slides in from the right going FORWARD and from the left going BACK, and leaves
        /// the other way, one rect width from its place.
        /// </summary>
        public static NavOptions Slide(RectTransform rect, NavTransition transition, NavDirection direction, bool animate)
        {
            float width = rect.rect.width;
            Vector3 offset = new Vector3(direction == NavDirection.FORWARD ? width : -width, 0f, 0f);

            return new NavOptions
            {
                direction = direction,
                transition = transition,
                duration = 0.3f,
                animate = animate,
                easing = Ease.OutCubic,
                from = new NavState { scale = 1f, fade = 1f, localPosition = transition == NavTransition.IN ? offset : Vector3.zero },
                to = new NavState { scale = 1f, fade = 1f, localPosition = transition == NavTransition.IN ? Vector3.zero : -offset }
            };
        }
    }
}
