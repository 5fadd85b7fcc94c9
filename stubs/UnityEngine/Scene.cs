// Stand-in for Unity's SceneManagement.Scene: not Unity's code. One scene is loaded at a time.

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; }
        public int buildIndex { get; }
        /// <summary>
        /// Unity's Scene has no public constructor; its values come from the scene manager.
        /// </summary>
        public Scene(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
    }
}
