// Stand-in for the Unity engine: assets (textures, sprites, materials, clips), Resources, the
// renderer, the camera and audio. Nothing is drawn or heard: a clip that plays is printed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object { }

    public class Texture2D : Texture { }

    public class Sprite : Object { }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public Material() { }
    }

    public class AudioClip : Object { }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>What the host registered under that path; else a blank texture, sprite or clip
        /// named after it (a clip under Sounds/ when no type is asked).</summary>
        public static Object Load(string path, Type type)
        {
            if (assets.TryGetValue(path, out Object asset) && type.IsInstanceOfType(asset)) return asset;
            Object blank = null;
            if (type == typeof(AudioClip) || (type == typeof(Object) && path.StartsWith("Sounds/"))) blank = new AudioClip();
            else if (type == typeof(Sprite)) blank = new Sprite();
            else if (type == typeof(Object) || typeof(Texture).IsAssignableFrom(type)) blank = new Texture2D();
            if (blank != null) blank.name = path;
            return blank;
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();

        /// <summary>A unit box at the object's place, scaled with it.</summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }

    public class MeshRenderer : Renderer { }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public float aspect = 16f / 9f;
        public int pixelWidth = 1280, pixelHeight = 720;

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType(typeof(Camera)))
                    if (c.enabled && c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }

        /// <summary>Depth in front of the camera; x and y at the middle of the screen.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return new Vector3(pixelWidth / 2f, pixelHeight / 2f, Vector3.Dot(position - transform.position, transform.forward));
        }
    }

    public class AudioListener : Behaviour { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, mute;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
            if (isPlaying) Engine.Print("[audio] " + name + " plays " + clip.name + (loop ? " (loop)" : ""));
        }

        public void Stop()
        {
            if (isPlaying) Engine.Print("[audio] " + name + " stops " + clip.name);
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip != null) Engine.Print("[audio] " + name + " plays " + clip.name + " once");
        }
    }
}
