// Stand-in for the DragonBones runtime (not that library): an armature whose clip clock plays each
// clip in loops of 0.5 s of scaled time and tells its listeners when a loop completes.
using System.Collections.Generic;
using UnityEngine;

namespace DragonBones
{
    public delegate void EventListener(string type, EventObject eventObject);

    public class EventObject
    {
        public const string LOOP_COMPLETE = "loopComplete";
    }

    public class UnityArmatureComponent : MonoBehaviour
    {
        public string animationName = "";
        private Animation clock;

        /// <summary>
        /// Made on first use, so it works before Awake; a copy of the component gets its own.
        /// </summary>
        public Animation animation
        {
            get
            {
                if (clock == null || clock.armature != this)
                {
                    clock = new Animation(this);
                }
                return clock;
            }
        }

        public void AddDBEventListener(string type, EventListener listener)
        {
            animation.listeners.Add(listener);
        }

        public void RemoveDBEventListener(string type, EventListener listener)
        {
            animation.listeners.Remove(listener);
        }

        private void Update()
        {
            animation.Advance(Time.deltaTime);
        }
    }

    public class Animation
    {
        private const float LoopTime = 0.5f;
        internal readonly UnityArmatureComponent armature;
        internal readonly List<EventListener> listeners = new List<EventListener>();
        private int loopsLeft;
        private float clipTime;
        private bool playing;

        internal Animation(UnityArmatureComponent armature)
        {
            this.armature = armature;
        }

        /// <summary>
        /// Plays the clip from its start: playTimes loops, or endlessly when it is 0 or less.
        /// </summary>
        public void FadeIn(string animationName, float fadeInTime, int playTimes)
        {
            loopsLeft = playTimes;
            clipTime = 0;
            playing = true;
        }

        internal void Advance(float deltaTime)
        {
            clipTime += playing ? deltaTime : 0;
            while (playing && clipTime >= LoopTime - 1e-4f)
            {
                clipTime -= LoopTime;
                playing = loopsLeft <= 0 || --loopsLeft > 0;
                foreach (EventListener listener in listeners.ToArray())
                {
                    listener(EventObject.LOOP_COMPLETE, new EventObject());
                }
            }
        }
    }
}
