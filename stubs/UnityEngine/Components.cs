// Stand-in for the game engine's built-in components (UnityEngine, UnityEngine.UI): they keep what
// the scripts set on them. No drawing, no sound and no real physics: colliders only give contacts.
using System;

namespace UnityEngine
{
    /// <summary>Orthographic, size 5, on a 540 x 960 screen.</summary>
    public class Camera : Behaviour
    {
        /// <summary>
        /// The scale is fixed: 960 pixels span 10 world units, so pixel (540, 480) maps to camera x
        /// + 2.8125. Unity instead derives this from the camera's orthographicSize and the real
        /// screen size.
        /// </summary>
        const float Scale = 10f / 960;
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - 270) * Scale, c.y + (p.y - 480) * Scale, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 c = transform.position;
            return new Vector3((w.x - c.x) / Scale + 270, (w.y - c.y) / Scale + 480, w.z - c.z);
        }
    }

    /// <summary>Art is a blank placeholder: a sprite is only its name.</summary>
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Animator : Behaviour
    {
        public string state = "";
        public void Play(string stateName) => state = stateName;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute, loop, playing;
        public float volume = 1;
        public void Play() => playing = clip is not null;
    }

    public class LineRenderer : Behaviour { }

    public class Rigidbody2D : Component { }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        internal virtual Vector2 HalfSize(Vector3 s) => new Vector2(0, 0);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector2 HalfSize(Vector3 s) => new Vector2(size.x * Math.Abs(s.x) / 2, size.y * Math.Abs(s.y) / 2);
    }

    /// <summary>Counts as its square.</summary>
    public class CircleCollider2D : Collider2D
    {
        public float radius = .5f;
        internal override Vector2 HalfSize(Vector3 s)
        {
            float r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            return new Vector2(r, r);
        }
    }

    public class Collision2D
    {
        public GameObject gameObject { get; }
        public Transform transform => gameObject.transform;
        internal Collision2D(GameObject other) { gameObject = other; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    public enum KeyCode { Home, Escape }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Text : Behaviour
    {
        public string text = "";
    }
}
