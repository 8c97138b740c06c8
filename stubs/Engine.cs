// Stand-in for the Unity engine: time, input, application, camera, animation, sound, art and attributes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        internal const float fixedDeltaTime = 0.02f;
        public static float timeScale = 1, deltaTime, time;
        /// <summary>
        /// Unity smooths deltaTime over recent frames; this stub just returns the current
        /// deltaTime.
        /// </summary>
        public static float smoothDeltaTime => deltaTime;
    }

    public enum KeyCode { Escape, Alpha1, Alpha2, Alpha3, Alpha4, E, LeftShift, Mouse0 }

    public static class Input
    {
        public static readonly HashSet<KeyCode> pressed = new(), held = new();
        public static readonly Dictionary<string, float> axes = new();
        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetMouseButtonDown(int button) => pressed.Contains(KeyCode.Mouse0 + button);
        public static float GetAxisRaw(string axisName) => axes.TryGetValue(axisName, out var value) ? value : 0;
        internal static void Clear() { pressed.Clear(); held.Clear(); axes.Clear(); }
    }

    public static class Application
    {
        public static bool hasQuit;
        public static void Quit() => hasQuit = true;
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// A disabled camera still counts here, whereas Unity's Camera.main looks only at enabled
        /// cameras.
        /// </summary>
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));
    }

    public class Canvas : Behaviour { }

    public class Sprite : Object { public Sprite(string name) => this.name = name; }

    public class AudioClip : Object { public AudioClip(string name) => this.name = name; }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public int plays;
        /// <summary>
        /// Only counts the call; unlike Unity, nothing is heard.
        /// </summary>
        public void Play() => plays++;
    }

    // Each clip lasts 0.5 s; events names the method that a state's animation event calls.
    public class Animator : Behaviour
    {
        public Dictionary<string, string> events = new();
        string state = "";
        float end;

        public void Play(string stateName)
        {
            state = stateName;
            end = Time.time + 0.5f;
            if (events.TryGetValue(stateName, out var method))
                gameObject.Send(method);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(Time.time < end ? state : "");
    }

    public struct AnimatorStateInfo
    {
        readonly string state;
        internal AnimatorStateInfo(string state) => this.state = state;
        public bool IsName(string name) => state == name;
        public override string ToString() => state;
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    public class HideInInspector : Attribute { }
}
