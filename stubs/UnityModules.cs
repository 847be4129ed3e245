// Stand-in for Unity UI, UI Toolkit and the scene manager: only what the game's scripts call.
namespace UnityEngine.UI
{
    public class Image : Behaviour { }
}

namespace UnityEngine.UIElements
{
    public class Toggle { public bool value; }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string name)
        {
            GameObject.Scene.Clear();
            Debug.Log("Scene loaded: " + name);
        }
    }
}
