// Stand-in for the Unity engine: Animator and AnimatorStateInfo; no clips play, Play starts a state at time 0 and triggers are kept.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal float m_NormalizedTime;

        public float normalizedTime => m_NormalizedTime;
    }

    public class Animator : Behaviour
    {
        private AnimatorStateInfo m_State;
        private readonly List<string> m_Triggers = new List<string>();

        public void Play(string stateName)
        {
            m_State = new AnimatorStateInfo { m_NormalizedTime = 0f };
        }

        // Set triggers stay set until a state machine consumes them; none runs here.
        public void SetTrigger(string name)
        {
            if (!m_Triggers.Contains(name)) m_Triggers.Add(name);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => m_State;
    }
}
