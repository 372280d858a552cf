// Stand-in for Unity's UnityEngine.SceneManagement (engine stand-in): Scene and SceneManager.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    internal sealed class SceneData
    {
        internal readonly string Name;

        internal SceneData(string name)
        {
            Name = name;
        }
    }

    public struct Scene
    {
        private readonly SceneData _data;

        internal Scene(SceneData data)
        {
            _data = data;
        }

        public string name => _data?.Name;

        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in Engine.Objects)
            {
                if (_data != null && go && go.transform.parent == null && go.SceneData == _data)
                {
                    roots.Add(go);
                }
            }
            return roots.ToArray();
        }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return new Scene(Engine.ActiveScene);
        }

        // Takes effect at the end of the frame; a scene the host did not name logs Unity's error and changes nothing.
        public static void LoadScene(string sceneName)
        {
            if (!Engine.SceneNames.Contains(sceneName))
            {
                Engine.LoadSceneNow(sceneName);
                return;
            }
            Engine.PendingScene = sceneName;
        }
    }
}
