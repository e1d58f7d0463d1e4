// Stand-in for UnityEngine's Animator and animation data, plain: a state is named as its clip and runs for the clip's
// length (1 s without a clip); cross-fades last duration x (old state length); clip events fire through the object's scripts
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public enum HumanBodyBones
	{
		Hips = 0, LeftUpperLeg, RightUpperLeg, LeftLowerLeg, RightLowerLeg, LeftFoot, RightFoot, Spine, Chest, Neck, Head,
		LeftShoulder, RightShoulder, LeftUpperArm, RightUpperArm, LeftLowerArm, RightLowerArm, LeftHand, RightHand,
		/// <summary>
		/// Only bones up to the toes are named; Unity also names eyes, jaw, fingers and UpperChest
		/// before LastBone.
		/// </summary>
		LeftToes, RightToes, LastBone = 55,
	}

	public sealed class AnimationEvent
	{
		public string functionName { get; set; }
		public float time { get; set; }
		public string stringParameter { get; set; }
		public int intParameter { get; set; }
		public float floatParameter { get; set; }
	}

	public sealed class AnimationClip : Object
	{
		float _length = 1f;
		bool _loop;
		List<AnimationEvent> _events = new List<AnimationEvent>();

		// the host's placeholder clip
		public AnimationClip(string name, float length, bool loop = false) { this.name = name; _length = length; _loop = loop; }

		public float length { get { return _length; } }
		public bool isLooping { get { return _loop; } }
		public AnimationEvent[] events { get { return _events.ToArray(); } }
		public void AddEvent(AnimationEvent evt) { _events.Add(evt); }
	}

	public class RuntimeAnimatorController : Object
	{
		AnimationClip[] _clips;
		internal string[] layers, defaults;

		// layerNames[0] is "Base Layer"; defaultStates: the state each layer starts in (null: none)
		public RuntimeAnimatorController(AnimationClip[] clips, string[] layerNames, string[] defaultStates)
		{
			_clips = clips;
			layers = layerNames;
			defaults = defaultStates;
		}
		public AnimationClip[] animationClips { get { return _clips; } }
	}

	public struct AnimatorStateInfo
	{
		public int fullPathHash { get; internal set; }
		public int shortNameHash { get; internal set; }
		public float normalizedTime { get; internal set; }
		public float length { get; internal set; }
		public bool IsName(string name) { int h = Animator.StringToHash(name); return h == fullPathHash || h == shortNameHash; }
	}

	public struct Keyframe
	{
		public float time { get; set; }
		public float value { get; set; }
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	// linear between keys, held before the first and after the last
	public class AnimationCurve
	{
		public Keyframe[] keys { get; set; }
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
		public float Evaluate(float time)
		{
			if (keys.Length == 0) return 0f;
			if (time <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
				if (time < keys[i].time)
					return Mathf.Lerp(keys[i - 1].value, keys[i].value, (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
			return keys[keys.Length - 1].value;
		}
	}

	public class Animator : Behaviour
	{
		class State
		{
			public string name;
			public AnimationClip clip;
			public float length, time;
			public bool loop;
		}

		RuntimeAnimatorController _controller;
		Transform[] _bones = new Transform[(int)HumanBodyBones.LastBone];
		[NonSerialized] State[] current, next;
		[NonSerialized] float[] fade, faded, weights;
		[NonSerialized] readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		[NonSerialized] readonly Dictionary<string, int> ints = new Dictionary<string, int>();

		public float speed { get; set; } = 1f;
		public RuntimeAnimatorController runtimeAnimatorController { get { return _controller; } set { _controller = value; current = null; } }
		public int layerCount { get { return _controller == null ? 0 : _controller.layers.Length; } }

		// the host names the humanoid bones
		public void SetBone(HumanBodyBones bone, Transform t) { _bones[(int)bone] = t; }
		public Transform GetBoneTransform(HumanBodyBones humanBoneId) { return _bones[(int)humanBoneId]; }

		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFF;
			foreach (byte b in Encoding.UTF8.GetBytes(name))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320u & (0u - (crc & 1u)));
			}
			return (int)~crc;
		}

		bool Ready()
		{
			if (_controller == null) return false;
			if (current != null) return true;
			int n = layerCount;
			current = new State[n];
			next = new State[n];
			fade = new float[n];
			faded = new float[n];
			weights = new float[n];
			weights[0] = 1f;
			for (int l = 0; l < n; l++) if (_controller.defaults[l] != null) current[l] = Make(_controller.defaults[l]);
			return true;
		}

		State Make(string name)
		{
			var clip = Array.Find(_controller.animationClips, c => c.name == name);
			// A state with no matching clip becomes a looping 1 s state here. Unity's Play and
			// CrossFade warn that the state is not found and keep the current one.
			return new State { name = name, clip = clip, length = clip != null ? clip.length : 1f, loop = clip == null || clip.isLooping };
		}

		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			if (!Ready()) return;
			// Layer -1 always means layer 0 here; in Unity, -1 plays the first state with that
			// name on any layer.
			int l = Math.Max(layer, 0);
			if (float.IsNegativeInfinity(normalizedTime) && next[l] == null && current[l] != null && current[l].name == stateName) return;
			var s = Make(stateName);
			if (!float.IsNegativeInfinity(normalizedTime)) s.time = normalizedTime * s.length;
			current[l] = s;
			next[l] = null;
		}

		public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity)
		{
			if (!Ready()) return;
			int l = Math.Max(layer, 0);
			var s = Make(stateName);
			if (!float.IsNegativeInfinity(normalizedTimeOffset)) s.time = normalizedTimeOffset * s.length;
			if (current[l] == null || normalizedTransitionDuration <= 0f) { current[l] = s; next[l] = null; return; }
			next[l] = s;
			fade[l] = normalizedTransitionDuration * current[l].length;
			faded[l] = 0f;
		}

		public bool IsInTransition(int layerIndex) { return Ready() && next[layerIndex] != null; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return Ready() ? Info(current[layerIndex], layerIndex) : default(AnimatorStateInfo); }
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return Ready() ? Info(next[layerIndex], layerIndex) : default(AnimatorStateInfo); }

		AnimatorStateInfo Info(State s, int layer)
		{
			if (s == null) return default(AnimatorStateInfo);
			return new AnimatorStateInfo
			{
				fullPathHash = StringToHash(_controller.layers[layer] + "." + s.name),
				shortNameHash = StringToHash(s.name),
				normalizedTime = s.time / s.length,
				length = s.length,
			};
		}

		public void SetLayerWeight(int layerIndex, float weight) { if (Ready()) weights[layerIndex] = weight; }

		// damped toward the value as Unity's SetFloat with dampTime does
		public void SetFloat(string name, float value, float dampTime, float deltaTime)
		{
			float cur = GetFloat(name);
			// Any name is stored and an unset one reads 0. Unity, by contrast, warns when a
			// parameter is not in the controller; SetInteger does the same here.
			floats[name] = dampTime <= 0f ? value : cur + (value - cur) * (deltaTime / (dampTime + deltaTime));
		}
		public float GetFloat(string name) { return floats.TryGetValue(name, out float v) ? v : 0f; }
		public void SetInteger(string name, int value) { ints[name] = value; }
		public int GetInteger(string name) { return ints.TryGetValue(name, out int v) ? v : 0; }

		// states run, transitions end, clip events passed over fire
		internal void Advance(float dt)
		{
			if (!Ready()) return;
			float d = dt * speed;
			for (int l = 0; l < current.Length; l++)
			{
				if (current[l] != null) Run(current[l], d);
				if (next[l] == null) continue;
				Run(next[l], d);
				if ((faded[l] += d) >= fade[l]) { current[l] = next[l]; next[l] = null; }
			}
		}

		void Run(State s, float d)
		{
			float a = s.time, b = s.time += d;
			if (s.clip == null || d <= 0f) return;
			foreach (var e in s.clip.events)
			{
				if (!s.loop) { if (a <= e.time && e.time < b) Fire(e); continue; }
				for (double k = Math.Max(0, Math.Ceiling((a - e.time) / s.length)); e.time + k * s.length < b; k++) Fire(e);
			}
		}

		// to the object's scripts, with the parameter the receiving method takes
		void Fire(AnimationEvent e)
		{
			foreach (var c in go.components.ToArray())
				if (c is MonoBehaviour mb)
					foreach (var m in Engine.Methods(mb.GetType(), e.functionName))
					{
						var ps = m.GetParameters();
						Type t = ps.Length == 0 ? null : ps[0].ParameterType;
						object arg = t == typeof(int) ? e.intParameter : t == typeof(float) ? e.floatParameter
							: t == typeof(string) ? e.stringParameter : (object)e;
						if (t != null && !t.IsInstanceOfType(arg)) continue;
						Engine.Invoke(mb, m, t == null ? null : new[] { arg }, null);
						break;
					}
		}
	}
}
