// Stand-in for Unity's sprites, animation, audio, input, debug output, coroutine waits and script
// attributes, so that the game's scripts run outside the engine. What a player would see or hear
// and has no other place here goes to Engine.Log.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
        public bool flipX, flipY;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public void SetTrigger(string name) => Engine.Write($"{gameObject.name} animator trigger {name}");

        public void Play(string stateName, int layer, float normalizedTime) => Engine.Write($"{gameObject.name} animator plays {stateName}");

        public void SetFloat(string name, float value) => floats[name] = value;

        public float GetFloat(string name) => floats.TryGetValue(name, out float value) ? value : 0f;
    }

    public class AnimationClip : Object
    {
        public float length;
    }

    public class ParticleSystem : Component
    {
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public bool playOnAwake = true;
        public bool loop;
        public float spatialBlend;
        public float pitch = 1f;

        public void PlayOneShot(AudioClip clip, float volumeScale) =>
            Engine.Write($"{gameObject.name} plays {clip.name} at volume {volumeScale:0.##} pitch {pitch:0.###}");

        /// <summary>
        /// Unity plays the clip from a temporary object that it creates at the position and
        /// destroys afterwards, but this stub only writes a line to Engine.Log.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => Engine.Write($"{clip.name} plays at {position}");
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        /// <summary>Resumes the coroutine after seconds of scaled time.</summary>
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitForSecondsRealtime
    {
        internal readonly float seconds;

        /// <summary>Resumes the coroutine after seconds of real time, whatever Time.timeScale is.</summary>
        public WaitForSecondsRealtime(float time) => seconds = time;
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Log.Add(message?.ToString());

        /// <summary>
        /// Unity shows this line in the editor's Scene view, but this stub draws nothing and
        /// ignores all its arguments.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }
    }

    /// <summary>Editor drawing: OnDrawGizmos is never called outside the editor, so nothing is drawn.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public enum KeyCode
    {
        JoystickButton0,
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.IsPressed(key.ToString());
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type type;

        public RequireComponent(Type requiredComponent) => type = requiredComponent;
    }
}
