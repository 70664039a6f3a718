using DG.Tweening;

namespace CYVANO.Common.Navigation
{
    /// <summary>
    /// Settings of one page transition; unset (null) fields are filled from defaults by Merge.
    /// </summary>
    public class NavOptions
    {
        public NavDirection? direction;
        public NavTransition transition;
        public float? duration;
        public bool? animate;
        public Ease? easing;
        public NavState from;
        public NavState to;

        /// <summary>
        /// A new options object: a's fields, with the unset ones taken from b. The transition is
        /// a's when a is given.
        /// </summary>
        public static NavOptions Merge(NavOptions a, NavOptions b)
        {
            a = a ?? b ?? new NavOptions();
            b = b ?? a;

            return new NavOptions
            {
                direction = a.direction ?? b.direction,
                transition = a.transition,
                duration = a.duration ?? b.duration,
                animate = a.animate ?? b.animate,
                easing = a.easing ?? b.easing,
                from = a.from ?? b.from,
                to = a.to ?? b.to
            };
        }
    }
}
