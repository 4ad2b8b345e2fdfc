// Stand-in for the engine's built-in components and assets: Animator, renderers, particles, audio,
// collider, canvas, camera, sprites, clips, text assets, Resources and the Inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        internal class StateEvent { public string state; public Action action; public float delay; }
        internal List<StateEvent> events = new List<StateEvent>();
        public string entryState;
        public string lastPlayed;
        public List<string> played = new List<string>();

        public void AddEvent(string state, Action action, float delay = 0.5f) =>
            events.Add(new StateEvent { state = state, action = action, delay = delay });

        public void Play(string stateName)
        {
            lastPlayed = stateName;
            played.Add(stateName);
            foreach (var e in events.Where(e => e.state == stateName))
                Engine.animEvents.Add((this, e.action, Engine.time + e.delay));
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName = "Default";
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public float volume = 1f;
        public bool isPlaying;
        public bool playOnAwake;
        public int playCount;
        public void Play() { isPlaying = true; playCount++; }
        public void Stop() => isPlaying = false;
        /// <summary>
        /// PlayOneShot only counts the call here and makes no sound, while Unity plays the clip
        /// through this source.
        /// </summary>
        public void PlayOneShot(AudioClip clip) => playCount++;
    }

    public class BoxCollider2D : Behaviour
    {
        public Vector2 size = Vector2.one;
        public Vector2 offset;
    }

    public class Canvas : Behaviour
    {
        public string sortingLayerName = "Default";
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        /// <summary>
        /// The first enabled camera on any active scene object is taken, with no tag check, while
        /// Unity returns the first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main =>
            Engine.objects.Where(g => !g.destroyed && !g.IsAsset && g.activeInHierarchy)
                .SelectMany(g => g.comps).OfType<Camera>().FirstOrDefault(c => c.enabled);

        float Scale => 2f * orthographicSize / Screen.height;

        /// <summary>
        /// This maps as an unrotated orthographic camera and keeps the camera's own z, while Unity
        /// takes the point's z as its distance from the camera; with a 1080x1920 screen, the centre
        /// (540, 960) gives the camera's x and y.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            var p = transform.position;
            return new Vector3(p.x + (s.x - Screen.width / 2f) * Scale, p.y + (s.y - Screen.height / 2f) * Scale, p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            var p = transform.position;
            return new Vector3((w.x - p.x) / Scale + Screen.width / 2f, (w.y - p.y) / Scale + Screen.height / 2f, w.z - p.z);
        }
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public byte[] bytes { get; }
        public TextAsset(string name, byte[] bytes)
        {
            this.name = name;
            this.bytes = bytes;
            text = new StreamReader(new MemoryStream(bytes), System.Text.Encoding.UTF8, true).ReadToEnd();
        }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            foreach (var ext in new[] { ".json", ".txt", ".bytes" })
            {
                var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                if (File.Exists(file)) return new TextAsset(Path.GetFileName(path), File.ReadAllBytes(file));
            }
            return null;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute
    {
        public readonly float height;
        public SpaceAttribute() { height = 8f; }
        public SpaceAttribute(float height) { this.height = height; }
    }
}
