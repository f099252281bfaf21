// Stand-in for Unity's engine: its scene manager, UI, Input System and TextMeshPro, as far as the game calls them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        // The host registers how each scene is built, as Unity's build settings list the scenes.
        public static readonly Dictionary<string, Action> scenesInBuild = new Dictionary<string, Action>();
        static Scene activeScene;

        public static Scene GetActiveScene() => activeScene;

        public static void LoadScene(string sceneName)
        {
            // Loads at once, where Unity finishes loading in the next frame.
            foreach (var obj in Engine.objects) obj.destroyed = true;
            Engine.objects.Clear();
            Engine.coroutines.Clear();
            Engine.contacts.Clear();
            activeScene = new Scene { name = sceneName };
            scenesInBuild[sceneName]();
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : Component
    {
        public Action onClick;
    }
}

namespace UnityEngine.InputSystem
{
    public class PlayerInput : Component
    {
        public readonly Dictionary<string, InputAction> actions = new Dictionary<string, InputAction>();
    }

    // Stands in for a key bound to the action: the host performs it, and it holds for the frame that follows.
    public class InputAction
    {
        Vector2 value;
        int performedFrame = -1;

        public bool triggered => performedFrame == Time.frameCount;
        public T ReadValue<T>() where T : struct => (T)(object)(triggered ? value : default);

        public void Perform(Vector2 value = default)
        {
            this.value = value;
            performedFrame = Time.frameCount;
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : Component
    {
        public string text = "";
        public void SetText(string text) => this.text = text;
    }
}
