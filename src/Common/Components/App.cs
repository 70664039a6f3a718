/*
 * Base application component. Initialize fetches the PageManager singleton and registers the pages
 * found under this object's transform, and Reload is an overridable no-op.
 */
using UnityEngine;

using CYVANO.Common.Navigation;
using CYVANO.Common.DesignPatterns;

namespace CYVANO.Common.Components
{
    public class App : MonoBehaviour
    {
        public static App instance;

        protected PageManager pageManager;

        public App() { }

        public virtual void Initialize()
        {
            this.pageManager = Singleton<PageManager>.instance;
            this.pageManager.FindAndRegisterPages(this.transform);
        }

        public virtual void Reload() { }
    }
}
