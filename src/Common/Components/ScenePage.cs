using CYVANO.Common.Navigation;

namespace CYVANO.Common.Components
{
    /// <summary>
    /// Root page of a scene, registered under the scene's name together with the pages below it.
    /// In the app it stays hidden until the page manager shows its scene.
    /// </summary>
    public class ScenePage : Page
    {
        /// <summary>
        /// Kept active while other scenes are shown (the menu and modal scenes).
        /// </summary>
        public bool keepActive;

        public override void Awake()
        {
            PageManager.instance.FindAndRegisterPages(transform);

            base.Awake();

            if (appExists && !keepActive) gameObject.SetActive(false);
        }
    }
}
