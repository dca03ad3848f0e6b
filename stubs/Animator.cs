// Stand-in for Unity's Animator: clips declared in data play by name and fire their events as SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType
    {
        Float = 1,
        Int = 3,
        Bool = 4,
        Trigger = 9
    }

    [Serializable]
    public class AnimatorControllerParameter
    {
        public string name;
        public AnimatorControllerParameterType type;
    }

    public class Animator : Behaviour
    {
        [Serializable]
        public class Clip
        {
            public string name;
            public float length;
            public bool loop;
            public ClipEvent[] events = new ClipEvent[0];
        }

        [Serializable]
        public class ClipEvent
        {
            public float time;
            public string function;
            public string parameter;
        }

        public float speed { get; set; } = 1;
        /// <summary>
        /// This stays the empty array here, whereas Unity's Animator lists its controller's
        /// parameters.
        /// </summary>
        public AnimatorControllerParameter[] parameters { get; private set; } = new AnimatorControllerParameter[0];

        [SerializeField]
        private Clip[] clips = new Clip[0];

        [NonSerialized]
        private HashSet<string> triggers = new HashSet<string>();
        [NonSerialized]
        private Dictionary<string, float> floats = new Dictionary<string, float>();
        [NonSerialized]
        private Clip current;
        [NonSerialized]
        private float time;
        [NonSerialized]
        private int plays;

        public void SetTrigger(string name)
        {
            triggers.Add(name);
            // Unity only sets the trigger for controller transitions to consume. Here a clip named
            // like the trigger starts at once and the trigger is cleared; without such a clip the
            // trigger just stays set.
            if (Begin(name, 0))
            {
                triggers.Remove(name);
            }
        }

        public void ResetTrigger(string name)
        {
            triggers.Remove(name);
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public float GetFloat(string name)
        {
            floats.TryGetValue(name, out float value);
            return value;
        }

        public void Play(string stateName)
        {
            Begin(stateName, 0);
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            // The layer argument is ignored here; Unity plays the state on the given layer.
            Begin(stateName, normalizedTime);
        }

        private bool Begin(string name, float normalizedTime)
        {
            Clip clip = Array.Find(clips, c => c.name == name);
            if (clip == null)
            {
                return false;
            }
            current = clip;
            time = normalizedTime * clip.length;
            plays++;
            return true;
        }

        internal static void UpdateAll(float dt)
        {
            foreach (Animator animator in FindObjectsOfType<Animator>())
            {
                if (animator != null && animator.enabled && animator.gameObject.activeInHierarchy)
                {
                    animator.Advance(dt * animator.speed);
                }
            }
        }

        private void Advance(float dt)
        {
            if (current == null || dt <= 0)
            {
                return;
            }
            int play = plays;
            float from = time;
            float to = time + dt;
            while (to >= current.length)
            {
                if (!Fire(from, current.length, true, play))
                {
                    return;
                }
                if (!current.loop || current.length <= 0)
                {
                    time = current.length;
                    current = null;
                    return;
                }
                to -= current.length;
                from = 0;
            }
            time = to;
            Fire(from, to, false, play);
        }

        // Sends the events in [from, to) (or [from, to] at the clip's end); false once another clip started.
        private bool Fire(float from, float to, bool toEnd, int play)
        {
            foreach (ClipEvent e in current.events)
            {
                if (e.time >= from && (e.time < to || toEnd && e.time <= to))
                {
                    gameObject.SendMessage(e.function, e.parameter);
                    if (plays != play)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
