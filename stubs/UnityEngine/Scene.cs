// Stand-in for Unity's SceneManagement.Scene: not Unity's code. One scene is loaded at a time.
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; }
        public int buildIndex { get; }
        public Scene(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
        public bool isLoaded => StandIn.Engine.ActiveScene.name == name;
        public GameObject[] GetRootGameObjects() => StandIn.Engine.Roots().Where(g => !g.m_DontDestroy).ToArray();
    }
}
