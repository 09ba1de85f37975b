// Stand-in for AxlPlay's StateMachine<T>, an asset's finite state machine. The states are an enum;
// the behaviour's methods <State>_Enter, <State>_Update and <State>_Exit (any may be missing, private
// too) run as the state changes. State is the new state from the moment of the change. An Exit or
// Enter that returns IEnumerator runs as a coroutine, and the next Enter starts when the Exit has
// ended; a change asked for while they run waits for them to end (ZombieSimple asks for Die every
// frame while its Decay_Enter runs).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AxlPlay
{
    public class StateMachine<T> where T : struct
    {
        readonly MonoBehaviour component;
        Coroutine transition;
        bool changing, entered;
        T? next;

        public T State { get; private set; }

        StateMachine(MonoBehaviour component) { this.component = component; }

        public static StateMachine<T> Initialize(MonoBehaviour component, T startState)
        {
            var fsm = new StateMachine<T>(component);
            component.gameObject.AddComponent<StateMachineRunner>().tick = fsm.Update;
            fsm.Change(startState, null);
            return fsm;
        }

        public void ChangeState(T newState)
        {
            if (changing && (transition == null || !transition.done)) next = newState;
            else if (!EqualityComparer<T>.Default.Equals(State, newState)) Change(newState, State + "_Exit");
        }

        void Change(T newState, string exit)
        {
            State = newState;
            changing = true;
            entered = false;
            transition = null;
            transition = component.StartCoroutine(Run(exit));
        }

        IEnumerator Run(string exit)
        {
            var routine = exit == null ? null : Engine.Call(component, exit) as IEnumerator;
            while (routine != null && routine.MoveNext()) yield return routine.Current;
            routine = Engine.Call(component, State + "_Enter") as IEnumerator;
            while (routine != null && routine.MoveNext()) yield return routine.Current;
            changing = false;
            entered = true;
            if (next.HasValue)
            {
                T asked = next.Value;
                next = null;
                ChangeState(asked);
            }
        }

        // <State>_Update runs once a frame while the behaviour is enabled and its state's Enter has ended.
        void Update()
        {
            if (entered && component.enabled) Engine.Call(component, State + "_Update");
        }
    }

    public class StateMachineRunner : MonoBehaviour
    {
        [NonSerialized] internal Action tick;
        void Update() { tick(); }
    }
}
