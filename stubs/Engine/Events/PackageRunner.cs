// Stand-in plumbing for the engine packages: one hidden object (created on first use, kept across
// scenes) that plays the tweens and reports unhandled promise rejections at the end of each frame.
namespace UnityEngine.Events
{
    internal sealed class PackageRunner : MonoBehaviour
    {
        private static PackageRunner instance;

        internal static void Ensure()
        {
            if (instance != null) return;
            var go = new GameObject("[Packages]");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<PackageRunner>();
        }

        private void Update()
        {
            DG.Tweening.DOTween.Tick();
        }

        private void LateUpdate()
        {
            RSG.PromiseCore.FlushUnhandled();
        }

        // Clears the packages' static state, as a new start of the player would.
        internal static void ResetAll()
        {
            instance = null;
            DG.Tweening.DOTween.Clear();
            RSG.PromiseCore.ClearUnhandled();
            RSG.Promise.ClearUnhandledHandlers();
            OneSignal.Reset();
            EngineHost.Store.approvePurchases = false;
        }
    }
}
