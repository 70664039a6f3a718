// Stand-in for the Unity engine: Scene (a loaded scene and its root objects).
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    internal sealed class SceneData
    {
        internal string name;
        internal bool isLoaded;
        internal readonly List<Transform> roots = new List<Transform>();
    }

    public struct Scene
    {
        internal readonly SceneData data;
        internal Scene(SceneData data) { this.data = data; }

        public string name => data?.name;
        public bool isLoaded => data != null && data.isLoaded;
    }
}
