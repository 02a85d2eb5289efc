// Stand-in for Unity's audio, animation, particle, renderer (line, skinned mesh + Mesh) and collider components: devices keeping the state scripts set.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        // Host-side (not Unity): every clip PlayClipAtPoint was asked to play, in order.
        public static List<AudioClip> playedAtPoint = new List<AudioClip>();

        float vol = 1f;
        bool playing;
        float startTime;

        public AudioClip clip { get; set; }
        public float volume { get { return vol; } set { vol = Mathf.Clamp01(value); } }

        public bool isPlaying
        {
            get
            {
                if (playing && clip != null && clip.length > 0 && Time.time - startTime >= clip.length) playing = false;
                return playing;
            }
        }

        public void Play()
        {
            if (clip == null) return;
            playing = true;
            startTime = Time.time;
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            if (clip == null) return;
            playedAtPoint.Add(clip);
            GameObject go = new GameObject("One shot audio");
            go.transform.position = position;
            AudioSource source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume;
            source.Play();
            Destroy(go, clip.length);
        }
    }

    public class AnimatorControllerParameter
    {
        public string name;
    }

    public class Animator : Behaviour
    {
        // Parameter values by name; a parameter exists once it was set.
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        // Host-side (not Unity): the state last asked for by Play.
        public string playingState;

        public AnimatorControllerParameter[] parameters
        {
            get
            {
                List<AnimatorControllerParameter> list = new List<AnimatorControllerParameter>();
                foreach (string p in values.Keys)
                    list.Add(new AnimatorControllerParameter { name = p });
                return list.ToArray();
            }
        }

        T Get<T>(string name)
        {
            object v;
            return values.TryGetValue(name, out v) && v is T ? (T)v : default(T);
        }

        /// <summary>
        /// Any name is stored, even one no controller defines, where Unity warns and ignores a
        /// parameter that does not exist.
        /// </summary>
        public void SetBool(string name, bool value) { values[name] = value; }
        public void SetInteger(string name, int value) { values[name] = value; }
        /// <summary>
        /// The trigger stays true until it is overwritten, since no transition here consumes and
        /// resets it as Unity does.
        /// </summary>
        public void SetTrigger(string name) { values[name] = true; }
        public bool GetBool(string name) { return Get<bool>(name); }
        public int GetInteger(string name) { return Get<int>(name); }

        /// <summary>
        /// Only records the name: the layer is ignored and no state machine runs.
        /// </summary>
        public void Play(string stateName, int layer)
        {
            playingState = stateName;
        }
    }

    public class Animation : Behaviour
    {
        bool playing;

        public bool isPlaying { get { return playing; } }

        /// <summary>
        /// Always returns true and isPlaying never goes back to false, where Unity returns false
        /// without a default clip and stops when the clip ends.
        /// </summary>
        public bool Play()
        {
            playing = true;
            return true;
        }
    }

    public class ParticleSystem : Component
    {
        bool playing;

        public bool isPlaying { get { return playing; } }

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem p in Systems(withChildren)) p.playing = true;
        }

        ParticleSystem[] Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new ParticleSystem[] { this };
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        // Nothing is drawn here: every enabled renderer of an active object counts as seen.
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public int vertexCount { get { return vertices.Length; } }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        public Transform[] bones = new Transform[0];
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];

        public Color startColor = Color.white;
        public Color endColor = Color.white;
        public float startWidth = 1f;
        public float endWidth = 1f;

        public int positionCount
        {
            get { return positions.Length; }
            set { System.Array.Resize(ref positions, Mathf.Max(0, value)); }
        }

        public void SetVertexCount(int count)
        {
            positionCount = count;
        }

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return positions[index];
        }

        public void SetColors(Color start, Color end)
        {
            startColor = start;
            endColor = end;
        }

        public void SetWidth(float start, float end)
        {
            startWidth = start;
            endWidth = end;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }
}
