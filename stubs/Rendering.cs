// Stand-in for Unity's rendering types: they hold their values and draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class Material : Object
    {
        public Shader shader { get; set; }

        private Dictionary<string, float> floats = new Dictionary<string, float>();

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public float GetFloat(string name)
        {
            floats.TryGetValue(name, out float value);
            return value;
        }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;

        [SerializeField]
        private Material sharedMaterial;
        [NonSerialized]
        private Material instance;

        // Like Unity, reading it gives this renderer its own copy of the shared material.
        public Material material
        {
            get { return instance ?? (instance = sharedMaterial != null ? Instantiate(sharedMaterial) : new Material { name = "Default" }); }
            set { sharedMaterial = instance = value; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class TrailRenderer : Renderer
    {
    }

    public class ParticleSystem : Component
    {
        // How long a run lasts from Play, in scaled seconds.
        [SerializeField]
        private float duration = 1;
        [NonSerialized]
        private float runEnd;

        public void Play()
        {
            runEnd = Time.time + duration;
        }

        public void Stop()
        {
            runEnd = 0;
        }

        public void Stop(bool withChildren)
        {
            Stop();
        }

        /// <summary>
        /// In this stub a system is alive only until duration after Play, whatever withChildren
        /// says; Unity's IsAlive instead checks for live particles, including children when asked.
        /// </summary>
        public bool IsAlive(bool withChildren)
        {
            return Time.time < runEnd;
        }
    }
}
