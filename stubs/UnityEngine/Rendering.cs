// Stand-in for the Unity engine: renderers, Animator, ParticleSystem, CanvasGroup and AudioSource as plain state.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class MeshRenderer : Renderer { }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1;
        // The last state played or cross-faded to (for display).
        public string LastState { get; private set; }

        public void Play(string stateName) => LastState = stateName;
        public void CrossFade(string stateName, float transitionDuration) => LastState = stateName;
        /// <summary>
        /// SetTrigger, SetBool and StopPlayback do nothing in this stub, unlike Unity, where
        /// trigger and bool parameters are stored and drive state transitions. Here only Play and
        /// CrossFade leave a trace, in LastState.
        /// </summary>
        public void SetTrigger(string name) { }
        public void SetBool(string name, bool value) { }
        public void StopPlayback() { }
    }

    public class ParticleSystem : Component
    {
        public struct MainModule
        {
            internal ParticleSystem system;
            public bool loop { get { return system.looping; } set { system.looping = value; } }
        }

        internal bool looping = true;
        public bool isPlaying { get; private set; }
        public MainModule main => new MainModule { system = this };

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public sealed class CanvasGroup : Component
    {
        float a = 1;
        public float alpha { get => a; set => a = Mathf.Clamp01(value); }
        public bool interactable { get; set; } = true;
    }

    // Nothing is heard: there is no sound device. What plays is kept as state.
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = clip != null;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) { }
    }
}
