// Stand-in for DOTween: the ease types and their easing functions.
using System;

namespace DG.Tweening
{
    public enum Ease
    {
        Unset, Linear,
        InSine, OutSine, InOutSine,
        InQuad, OutQuad, InOutQuad,
        InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart,
        InQuint, OutQuint, InOutQuint
    }

    internal static class EaseFunctions
    {
        // t in 0..1 -> eased 0..1.
        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Unset:
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine: return -((float)Math.Cos(Math.PI * t) - 1f) / 2f;
            }
            int index = ease - Ease.InQuad;
            int power = 2 + index / 3;
            switch (index % 3)
            {
                case 0: return (float)Math.Pow(t, power);
                case 1: return 1f - (float)Math.Pow(1f - t, power);
                default: return t < 0.5f ? (float)(Math.Pow(2, power - 1) * Math.Pow(t, power)) : 1f - (float)Math.Pow(-2f * t + 2f, power) / 2f;
            }
        }
    }
}
