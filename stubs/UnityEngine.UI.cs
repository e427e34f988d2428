// Stand-in for Unity's UI, EventSystems and SceneManagement: the members the game calls.
using System.Linq;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Color color = Color.white;
    }

    public class RawImage : Behaviour
    {
        public Texture texture;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            System.Action listeners;
            public void AddListener(System.Action call) => listeners += call;
            public void Invoke() => listeners?.Invoke();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        public static EventSystem current => Object.FindObjectOfType<EventSystem>();
        public GameObject currentSelectedGameObject { get; private set; }
        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static string scene;
        // The host builds the named scene.
        public static System.Action<string> build;

        // Drops the scene's objects but those kept by DontDestroyOnLoad.
        public static void LoadScene(string sceneName)
        {
            // The scene changes at once in this stub, during the call; Unity's LoadScene finishes
            // loading in the next frame.
            Engine.objects.RemoveAll(o => !o.root.kept);
            scene = sceneName;
            build(sceneName);
        }
    }
}
