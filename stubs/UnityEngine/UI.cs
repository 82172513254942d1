// Stand-in for the game engine's UI (Text, Image), event system (EventTrigger, pointer data) and
// scene manager. A scene load is done at the end of the frame by the engine stand-in.
using UnityEngine.SceneManagement;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        string content;
        public Color color = new Color(1, 1, 1);
        public string text { get { return content; } set { content = value; Engine.Report("text " + name + ": " + value); } }
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1);
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    /// <summary>Receives the pointer's enter and exit.</summary>
    public class EventTrigger : MonoBehaviour
    {
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        /// <summary>Swaps scenes at the end of the frame.</summary>
        public static void LoadScene(string sceneName) { Engine.sceneToLoad = sceneName; }
        public static Scene GetActiveScene() { return new Scene { name = Engine.activeScene }; }
    }
}
