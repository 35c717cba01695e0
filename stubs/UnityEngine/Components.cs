// Stand-in for the Unity engine: animation, effects, lights, cameras and sound, without rendering
// or audio output.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => parameters[name] = value;
        /// <summary>Stays set, as an unconsumed trigger does.</summary>
        public void SetTrigger(string name) => parameters[name] = true;
        public bool GetBool(string name) => parameters.TryGetValue(name, out bool value) && value;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
    }

    public class Light : Behaviour
    {
        public float intensity = 1.0f;
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public void SetColor(string name, Color color) => colors[name] = color;
        public Color GetColor(string name) => colors.TryGetValue(name, out Color color) ? color : new Color();
    }

    public class Camera : Behaviour
    {
        /// <summary>The camera on the object tagged MainCamera.</summary>
        public static Camera main => Engine.Active<Camera>().FirstOrDefault(c => c.gameObject.tag == "MainCamera");
    }

    public class AudioClip : Object
    {
    }

    /// <summary>
    /// Every Play is recorded. A placeholder clip has no length, so a source that does not loop
    /// stops at the end of the frame it started in.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1.0f;
        public bool loop;
        public bool isPlaying { get; internal set; }

        public void Play()
        {
            isPlaying = true;
            Engine.SoundsPlayed.Add(clip?.name);
        }

        public void Stop() => isPlaying = false;
    }
}
