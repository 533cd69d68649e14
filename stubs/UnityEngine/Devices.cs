// Stand-in for Unity's plain devices and assets: AudioSource, AudioClip, Animator, StateMachineBehaviour,
// Renderer, Material and ParticleSystem. Nothing is heard or drawn; each keeps the state a player would see.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        float vol = 1;
        bool paused;
        public AudioClip clip;
        /// <summary>Clips played by PlayOneShot, in order, for a host to read.</summary>
        public readonly List<AudioClip> oneShots = new List<AudioClip>();
        public float volume { get => vol; set => vol = Mathf.Clamp01(value); }
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; paused = false; }
        public void Stop() { isPlaying = false; paused = false; }
        public void Pause() { if (isPlaying) { isPlaying = false; paused = true; } }
        public void UnPause() { if (paused) { isPlaying = true; paused = false; } }
        /// <summary>
        /// volumeScale is ignored and nothing sounds; in Unity it scales the clip's loudness.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1) => oneShots.Add(clip);
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) => state == name;
    }

    /// <summary>A trigger moves the animator, at its next frame, to the state of that name.</summary>
    public class Animator : Behaviour
    {
        readonly List<string> pending = new List<string>();
        public string state = "Entry";
        public void SetTrigger(string name) { if (!pending.Contains(name)) pending.Add(name); }
        public void ResetTrigger(string name) => pending.Remove(name);
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { state = state };
        internal override void OnFrame()
        {
            if (pending.Count == 0) return;
            state = pending[pending.Count - 1];
            pending.Clear();
        }
    }

    public class StateMachineBehaviour : Object
    {
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        public Material(string name) { this.name = name; }
        public void SetTextureOffset(string name, Vector2 offset) => offsets[name] = offset;
        public Vector2 GetTextureOffset(string name) => offsets.TryGetValue(name, out var v) ? v : Vector2.zero;
    }

    public class Renderer : Component
    {
        Material[] mats = { new Material("Default-Material") };
        public bool enabled = true;
        /// <summary>
        /// material and sharedMaterial give the same object here; Unity's material getter makes and
        /// returns a copy for this renderer.
        /// </summary>
        public Material material { get => mats[0]; set => mats[0] = value; }
        public Material sharedMaterial { get => mats[0]; set => mats[0] = value; }
        public Material[] materials { get => mats; set => mats = value; }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }
}
