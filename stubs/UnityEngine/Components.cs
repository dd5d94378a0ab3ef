// Stand-in for Unity's animation, audio, camera and renderer components (they hold their values, nothing plays or draws); written from the game's calls, not from Unity's code.
using System.Collections.Generic;
using UnityStandIn;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        RuntimeAnimatorController controller;
        float animSpeed = 1f;
        internal string lastState;
        internal readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        internal readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        internal readonly List<string> triggers = new List<string>();

        public RuntimeAnimatorController runtimeAnimatorController { get { return controller; } set { controller = value; } }

        public float speed { get { return animSpeed; } set { animSpeed = value; } }

        public void Play(string stateName) { lastState = stateName; }

        public void SetBool(string name, bool value) { bools[name] = value; }

        public void SetFloat(string name, float value) { floats[name] = value; }

        public void SetTrigger(string name) { triggers.Add(name); }
    }

    public sealed class AudioSource : Behaviour
    {
        AudioClip audioClip;
        float audioVolume = 1f;
        internal bool playing;

        public AudioClip clip { get { return audioClip; } set { audioClip = value; } }

        public float volume { get { return audioVolume; } set { audioVolume = value < 0f ? 0f : value > 1f ? 1f : value; } }

        public void Play() { playing = true; }

        public void Stop() { playing = false; }
    }

    public sealed class Camera : Behaviour
    {
        float size = 5f;

        /// <summary>
        /// Returns the first enabled camera on an active object in the hierarchy, with no check of
        /// the MainCamera tag that Unity's Camera.main requires.
        /// </summary>
        public static Camera main { get { return Runtime.MainCamera(); } }

        public float orthographicSize { get { return size; } set { size = value; } }
    }

    public class Renderer : Component
    {
        Material mat;

        public Material material
        {
            get
            {
                if (ReferenceEquals(mat, null)) mat = new Material();
                return mat;
            }
            set { mat = value; }
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        Color spriteColor = Color.white;

        public Color color { get { return spriteColor; } set { spriteColor = value; } }
    }

    public sealed class MeshFilter : Component
    {
        Mesh meshField;

        public Mesh mesh
        {
            get
            {
                if (ReferenceEquals(meshField, null)) meshField = new Mesh();
                return meshField;
            }
        }
    }
}
