// Stand-in for the Unity engine: time, the console log, attributes, audio, collider, renderer and
// the text editor and clipboard the scripts name. There is no sound device, clipboard or renderer: these keep state.
using System;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        public static void LogError(object message) { Console.Error.WriteLine(message); }
    }

    public class HideInInspector : Attribute { }

    public class SerializeField : Attribute { }

    public class ExecuteInEditMode : Attribute { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;

        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = clip != null; }

        public void Stop() { isPlaying = false; }
    }

    public class BoxCollider : Component
    {
        public bool enabled = true;
    }

    public class Material : Object
    {
        public int renderQueue;
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class GUIContent
    {
        public string text;

        public GUIContent(string text) { this.text = text; }
    }

    public class TextEditor
    {
        public GUIContent content;

        public void OnFocus() { }

        public void Copy() { GUIUtility.systemCopyBuffer = content.text; }
    }

    public static class GUIUtility
    {
        public static string systemCopyBuffer = "";
    }
}

namespace UnityEngine.UI
{
    // The scripts name this namespace in a using; nothing of it is used.
    static class NamespaceOnly { }
}
