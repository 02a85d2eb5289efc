// Stand-in for Unity's audio, animation, particle, renderer (line, skinned mesh + Mesh) and collider components: devices keeping the state scripts set.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        // Host-side (not Unity): every clip this source or PlayClipAtPoint was asked to play, in order.
        [System.NonSerialized] public List<AudioClip> played = new List<AudioClip>();
        public static List<AudioClip> playedAtPoint = new List<AudioClip>();

        float vol = 1f;
        bool playing;
        float startTime;

        public AudioClip clip { get; set; }
        public bool mute { get; set; }
        public bool loop { get; set; }
        public float volume { get { return vol; } set { vol = Mathf.Clamp01(value); } }

        public bool isPlaying
        {
            get
            {
                if (playing && !loop && clip != null && clip.length > 0 && Time.time - startTime >= clip.length) playing = false;
                return playing;
            }
        }

        public void Play()
        {
            if (clip == null) return;
            played.Add(clip);
            playing = true;
            startTime = Time.time;
        }

        public void Stop()
        {
            playing = false;
        }

        public void Pause()
        {
            playing = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip != null) played.Add(clip);
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            PlayClipAtPoint(clip, position, 1f);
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

    public enum AnimatorControllerParameterType
    {
        Float = 1,
        Int = 3,
        Bool = 4,
        Trigger = 9,
    }

    public class AnimatorControllerParameter
    {
        public string name;
        public AnimatorControllerParameterType type;
    }

    public class Animator : Behaviour
    {
        // Parameter values by name; a parameter exists once it was set.
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        readonly Dictionary<string, AnimatorControllerParameterType> types = new Dictionary<string, AnimatorControllerParameterType>();

        public float speed = 1f;
        // Host-side (not Unity): the state last asked for by Play and its layer.
        public string playingState;
        public int playingLayer;

        public AnimatorControllerParameter[] parameters
        {
            get
            {
                List<AnimatorControllerParameter> list = new List<AnimatorControllerParameter>();
                foreach (KeyValuePair<string, AnimatorControllerParameterType> p in types)
                    list.Add(new AnimatorControllerParameter { name = p.Key, type = p.Value });
                return list.ToArray();
            }
        }

        void Set(string name, object value, AnimatorControllerParameterType type)
        {
            values[name] = value;
            types[name] = type;
        }

        T Get<T>(string name)
        {
            object v;
            return values.TryGetValue(name, out v) && v is T ? (T)v : default(T);
        }

        public void SetBool(string name, bool value) { Set(name, value, AnimatorControllerParameterType.Bool); }
        public void SetInteger(string name, int value) { Set(name, value, AnimatorControllerParameterType.Int); }
        public void SetFloat(string name, float value) { Set(name, value, AnimatorControllerParameterType.Float); }
        public void SetTrigger(string name) { Set(name, true, AnimatorControllerParameterType.Trigger); }
        public void ResetTrigger(string name) { Set(name, false, AnimatorControllerParameterType.Trigger); }
        public bool GetBool(string name) { return Get<bool>(name); }
        public int GetInteger(string name) { return Get<int>(name); }
        public float GetFloat(string name) { return Get<float>(name); }

        public void Play(string stateName)
        {
            Play(stateName, -1);
        }

        public void Play(string stateName, int layer)
        {
            playingState = stateName;
            playingLayer = layer;
        }
    }

    public class Animation : Behaviour
    {
        // Host-side (not Unity): the animation last asked for ("" for the default clip).
        public string playingName;
        bool playing;

        public bool isPlaying { get { return playing; } }

        public bool Play()
        {
            return Play("");
        }

        public bool Play(string animation)
        {
            playingName = animation;
            playing = true;
            return true;
        }

        public void Stop()
        {
            playing = false;
        }
    }

    public class ParticleSystem : Component
    {
        bool playing;

        public bool isPlaying { get { return playing; } }

        public void Play() { Play(true); }
        public void Stop() { Stop(true); }

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem p in Systems(withChildren)) p.playing = true;
        }

        public void Stop(bool withChildren)
        {
            foreach (ParticleSystem p in Systems(withChildren)) p.playing = false;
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
        public bool isTrigger;
    }
}
