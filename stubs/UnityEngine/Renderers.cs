// Stand-in for Unity's renderers and devices: Renderer, SpriteRenderer, MeshRenderer, TextMesh, Animation, AudioSource.
// Nothing is drawn, animated or heard; they keep their state.
using System.Collections.Generic;
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
    }

    public class MeshRenderer : Renderer { }

    public class TextMesh : Component
    {
        public string text { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class AnimationState
    {
        public float speed { get; set; } = 1;
    }

    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        string playing;
        public AnimationState this[string name] => states.TryGetValue(name, out var s) ? s : states[name] = new AnimationState();
        /// <summary>
        /// Play always returns true and records the name, even when no such clip exists, unlike
        /// Unity, which returns false when the animation cannot be played.
        /// </summary>
        public bool Play(string animation) { playing = animation; return true; }
        /// <summary>
        /// The fade length is ignored, so the switch is immediate, unlike Unity, which blends
        /// between the two animations over that time.
        /// </summary>
        public void CrossFade(string animation, float fadeLength) => playing = animation;
        public bool IsPlaying(string name) => playing == name;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = clip != null;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) { }
    }
}

namespace UnityEngine.Rendering
{
    // The game only names the namespace (a using directive).
    public sealed class SortingGroup : Behaviour { }
}
