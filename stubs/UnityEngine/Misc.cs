// Stands in for Unity's engine API: attributes, small enums, Sprite and audio (state only).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal Type type;
        public RequireComponent(Type requiredComponent) { type = requiredComponent; }
    }

    public enum FontStyle { Normal = 0, Bold = 1 }
    public enum TextAnchor { MiddleLeft = 3, MiddleCenter = 4 }

    public sealed class Sprite : Object { }
    public sealed class AudioClip : Object { }

    public sealed class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1;
        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Math.Max(0, Math.Min(1, value)); } }
        public bool mute { get; set; }
        public bool isPlaying { get; private set; }
        /// <summary>
        /// No sound plays here and isPlaying stays true until Stop, while in Unity it turns false
        /// when the clip ends.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }
}
