// Stand-in for Unity's coroutine types; Engine.Step resumes them after Update.
using System;
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float time)
        {
            seconds = time;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        int frame;
        bool realtime;
        double resumeAt;

        // Runs the routine to its next yield; false once it ended or threw.
        internal bool Advance()
        {
            try
            {
                if (!routine.MoveNext())
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                Debug.Exception(e);
                return false;
            }
            frame = Time.frameCount;
            realtime = routine.Current is WaitForSecondsRealtime;
            // Any other yielded value, including a Coroutine, resumes on the next frame; Unity
            // waits for a yielded Coroutine to finish.
            resumeAt = routine.Current is WaitForSeconds w ? Time.now + w.seconds
                : routine.Current is WaitForSecondsRealtime r ? Time.unscaledNow + r.seconds : 0;
            return true;
        }

        internal bool Due => frame < Time.frameCount && (realtime ? Time.unscaledNow : Time.now) + 1e-6 >= resumeAt;
    }
}
