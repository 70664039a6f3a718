// Stand-in for DOTween: the ease types the game uses (and the defaults) and their easing functions.
namespace DG.Tweening
{
    public enum Ease { Linear, OutQuad, InCubic, OutCubic }

    internal static class EaseFunctions
    {
        // t in 0..1 -> eased 0..1.
        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.OutQuad: return 1f - (1f - t) * (1f - t);
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1f - (1f - t) * (1f - t) * (1f - t);
                default: return t;
            }
        }
    }
}
