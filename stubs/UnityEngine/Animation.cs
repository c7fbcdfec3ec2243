// Stand-in for the Unity engine's animation: legacy Animation, Animator, state machine behaviours and ScriptableObject (states and parameters are kept, nothing is animated, no events fire).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		public static ScriptableObject CreateInstance(Type type)
		{
			var o = (ScriptableObject)Activator.CreateInstance(type, true);
			Cloner.FillDefaults(o);
			return o;
		}
	}

	public class AnimationClip : Object
	{
		public float length;
	}

	public class AnimationState
	{
		public float time;
		public float speed = 1f;
		public bool enabled;
	}

	public class Animation : Behaviour
	{
		public AnimationClip clip;
		readonly Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();

		public AnimationState this[string name]
		{
			// An unknown name makes a new state here, while Unity gives null.
			get
			{
				AnimationState s;
				if (!m_States.TryGetValue(name, out s))
					m_States[name] = s = new AnimationState();
				return s;
			}
		}
		internal bool IsPlayingForTest() { foreach (var s in m_States.Values) if (s.enabled) return true; return false; }

		public bool Play() { return clip != null && Play(clip.name); }
		// Plays that state alone; one already playing goes on from its time.
		public bool Play(string animation)
		{
			var state = this[animation];
			foreach (var s in m_States.Values)
				if (s != state) s.enabled = false;
			state.enabled = true;
			// Always true, even with no such clip, while Unity then returns false.
			return true;
		}
		public void Stop()
		{
			foreach (var s in m_States.Values)
			{
				s.enabled = false;
				s.time = 0f;
			}
		}
		public void Rewind() { foreach (var s in m_States.Values) s.time = 0f; }
	}

	public struct AnimatorStateInfo
	{
	}

	public class Animator : Behaviour
	{
		public float speed = 1f;
		string m_State;
		readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();

		public void Play(string stateName) { Play(stateName, -1, 0f); }
		public void Play(string stateName, int layer, float normalizedTime)
		{
			m_State = stateName;
		}
		internal string StateForTest() { return m_State; }
		/// <summary>
		/// Nothing resets it here, while in Unity a transition uses a trigger up.
		/// </summary>
		public void SetTrigger(string name) { m_Bools[name] = true; }
		public void SetBool(string name, bool value) { m_Bools[name] = value; }
		internal bool GetBoolForTest(string name) { bool b; return m_Bools.TryGetValue(name, out b) && b; }
	}

	public class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}
}
