// Stand-in for DOTween: a tween (Tweener or Sequence), played by DOTween's update each frame.
namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        public TweenCallback onPlay;
        public TweenCallback onComplete;

        internal float duration;
        internal Ease ease;
        internal float elapsed;
        internal bool started;
        internal bool playedOnce;
        internal bool active;

        // Captures start values (done once, at the first update or when nested and reached).
        internal abstract void Startup();

        // Puts the target where the tween is at `time` seconds.
        internal abstract void Goto(float time);

        internal void Tick(float deltaTime)
        {
            if (!started) Startup();
            if (!playedOnce)
            {
                playedOnce = true;
                onPlay?.Invoke();
                if (!active) return;
            }
            elapsed += deltaTime;
            if (elapsed >= duration) Complete();
            else Goto(elapsed);
        }

        private void Complete()
        {
            elapsed = duration;
            Goto(duration);
            DOTween.Remove(this);
            onComplete?.Invoke();
        }

        public void Kill(bool complete = false)
        {
            if (!active) return;
            if (complete)
            {
                if (!started) Startup();
                Complete();
            }
            else DOTween.Remove(this);
        }

        public bool IsPlaying()
        {
            return active;
        }
    }

    public abstract class Tweener : Tween
    {
        internal abstract void MakeFrom();
    }
}
