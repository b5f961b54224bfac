// Stand-in for the Unity engine's scene manager and UI: see UnityEngine.cs.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var operation = new AsyncOperation();
            Engine.LoadScene(sceneName, operation);
            return operation;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component { public string text; }

    public class InputField : Component
    {
        string value = "";
        public Text textComponent;

        public string text
        {
            get => value;
            // No onValueChanged event fires here, unlike Unity's InputField, whose text setter
            // sends one.
            set
            {
                this.value = value;
                if (textComponent != null) textComponent.text = value;
            }
        }
    }

    public class Slider : Component { }
}
