// Stand-in for the Unity engine: the coroutine scheduler behind MonoBehaviour.StartCoroutine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Coroutines
    {
        internal enum WaitKind { NextFrame, Seconds, EndOfFrame, FixedUpdate, AsyncOp, Coroutine }

        private static readonly List<Coroutine> s_Active = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var co = new Coroutine(owner, routine, methodName);
            s_Active.Add(co);
            Advance(co);
            return co;
        }

        // Runs the coroutine up to its next yield and records what that yield waits for.
        private static void Advance(Coroutine co)
        {
            while (!co.m_Done)
            {
                if (co.m_Owner.m_Destroyed || co.m_Stack.Count == 0) { Finish(co); return; }
                var top = co.m_Stack[co.m_Stack.Count - 1];
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (co.m_Done) return;   // stopped from inside its own step
                if (!moved)
                {
                    co.m_Stack.RemoveAt(co.m_Stack.Count - 1);
                    continue;            // a finished nested routine hands back to its caller at once
                }
                co.m_WaitFrame = Time.s_FrameCount;
                switch (top.Current)
                {
                    case null:
                        co.m_Wait = WaitKind.NextFrame;
                        return;
                    case WaitForSeconds ws:
                        co.m_Wait = WaitKind.Seconds;
                        co.m_WaitTime = Time.s_Time + ws.m_Seconds;
                        return;
                    case WaitForEndOfFrame _:
                        co.m_Wait = WaitKind.EndOfFrame;
                        return;
                    case WaitForFixedUpdate _:
                        co.m_Wait = WaitKind.FixedUpdate;
                        return;
                    case AsyncOperation op:
                        co.m_Wait = WaitKind.AsyncOp;
                        co.m_WaitOp = op;
                        return;
                    case Coroutine other:
                        if (other.m_Done) continue;
                        co.m_Wait = WaitKind.Coroutine;
                        co.m_WaitCoroutine = other;
                        return;
                    case IEnumerator nested:   // includes CustomYieldInstruction (MoveNext is keepWaiting)
                        co.m_Stack.Add(nested);
                        continue;
                    default:
                        co.m_Wait = WaitKind.NextFrame;
                        return;
                }
            }
        }

        private static void Finish(Coroutine co)
        {
            co.m_Done = true;
            co.m_Stack.Clear();
            co.m_WaitOp = null;
            co.m_WaitCoroutine = null;
            s_Active.Remove(co);
        }

        private static void ResumeWhere(Func<Coroutine, bool> ready)
        {
            foreach (var co in s_Active.ToArray())
            {
                if (co.m_Done) continue;
                if (co.m_Owner.m_Destroyed) { Finish(co); continue; }
                if (ready(co)) Advance(co);
            }
        }

        // After Update: null, WaitForSeconds, nested routines and custom instructions, async operations, other coroutines.
        internal static void ResumeAfterUpdate()
        {
            int frame = Time.s_FrameCount;
            ResumeWhere(co =>
            {
                switch (co.m_Wait)
                {
                    case WaitKind.NextFrame: return co.m_WaitFrame < frame;
                    case WaitKind.Seconds: return co.m_WaitFrame < frame && Time.s_Time >= co.m_WaitTime;
                    case WaitKind.AsyncOp: return co.m_WaitOp.isDone;
                    case WaitKind.Coroutine: return co.m_WaitCoroutine.m_Done;
                    default: return false;
                }
            });
        }

        internal static void ResumeFixed() => ResumeWhere(co => co.m_Wait == WaitKind.FixedUpdate);

        internal static void ResumeEndOfFrame()
        {
            int frame = Time.s_FrameCount;
            ResumeWhere(co => co.m_Wait == WaitKind.EndOfFrame && co.m_WaitFrame <= frame);
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return;
            foreach (var co in s_Active.ToArray())
                if (co.m_Owner == (object)owner && co.m_Routine == routine) Finish(co);
        }

        internal static void Stop(MonoBehaviour owner, Coroutine routine)
        {
            if (routine == null || routine.m_Done) return;
            if (routine.m_Owner == (object)owner) Finish(routine);
        }

        // As in Unity, only coroutines started by method name can be stopped by name.
        internal static void StopByName(MonoBehaviour owner, string methodName)
        {
            foreach (var co in s_Active.ToArray())
                if (co.m_Owner == (object)owner && co.m_MethodName != null && co.m_MethodName == methodName) Finish(co);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var co in s_Active.ToArray())
                if (co.m_Owner == (object)owner) Finish(co);
        }

        internal static void Clear()
        {
            foreach (var co in s_Active.ToArray()) Finish(co);
        }
    }
}
