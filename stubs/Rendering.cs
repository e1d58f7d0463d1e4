// Stand-in for UnityEngine's rendering types: nothing is drawn, they keep their values (a TextMesh whose text
// changes while shown prints "TEXT <object>: <text>")
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Material : Object
	{
		public Color color { get; set; } = Color.white;
		// the host's placeholder material
		public Material(string name) { this.name = name; }
		public Material(Material source) { name = source.name; color = source.color; }
	}

	public sealed class Sprite : Object { }

	public sealed class Mesh : Object
	{
		readonly List<string> _shapes = new List<string>();

		public Mesh() { name = ""; }
		public int blendShapeCount { get { return _shapes.Count; } }
		public string GetBlendShapeName(int shapeIndex) { return _shapes[shapeIndex]; }
		public int GetBlendShapeIndex(string blendShapeName) { return _shapes.IndexOf(blendShapeName); }
		// a blank mesh gets its named blend shapes this way (the deltas are not kept)
		public void AddBlendShapeFrame(string shapeName, float frameWeight, Vector3[] deltaVertices, Vector3[] deltaNormals, Vector3[] deltaTangents)
		{
			if (!_shapes.Contains(shapeName)) _shapes.Add(shapeName);
		}
	}

	public class Renderer : Component
	{
		Material[] _materials = new Material[0];
		[NonSerialized] bool instanced;
		[SerializeField] bool m_Enabled = true;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public Material[] sharedMaterials { get { return (Material[])_materials.Clone(); } set { _materials = (Material[])value.Clone(); instanced = false; } }
		public Material sharedMaterial { get { return _materials.Length > 0 ? _materials[0] : null; } }
		// this renderer's own copies, made on first use as Unity does ("<name> (Instance)")
		public Material[] materials
		{
			get
			{
				if (!instanced) _materials = Array.ConvertAll(_materials, m => m == null ? null : new Material(m) { name = m.name + " (Instance)" });
				instanced = true;
				return (Material[])_materials.Clone();
			}
			set { _materials = (Material[])value.Clone(); instanced = true; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		float[] _weights = new float[0];

		public Mesh sharedMesh { get; set; }
		float[] Weights()
		{
			int n = sharedMesh == null ? 0 : sharedMesh.blendShapeCount;
			if (_weights.Length < n) Array.Resize(ref _weights, n);
			return _weights;
		}
		public float GetBlendShapeWeight(int index) { return Weights()[index]; }
		public void SetBlendShapeWeight(int index, float value) { Weights()[index] = value; }
	}

	// the text of a TextMesh or a UI Text: a change prints "TEXT <object>: <text>" as the text is when the frame is drawn,
	// if its object is shown then and the screen showed another text before
	internal sealed class ScreenText
	{
		internal string text = "", shown = "";

		internal void Set(Component owner, string value)
		{
			value = value ?? "";
			if (value == text) return;
			text = value;
			Engine.redraw.Add(() =>
			{
				if (owner.go.live && text != shown) Engine.Out.WriteLine("TEXT " + owner.name + ": " + text.Replace("\r\n", "\n").Replace("\n", "\\n"));
				shown = text;
			});
		}
	}

	public class TextMesh : Component
	{
		ScreenText _text = new ScreenText();
		[SerializeField] Color m_Color = Color.white;
		public Color color { get { return m_Color; } set { m_Color = value; } }
		public string text { get { return _text.text; } set { _text.Set(this, value); } }
	}

	public class Camera : Behaviour
	{
		[SerializeField] float m_FieldOfView = 60f;	// shown by inspect, as the Inspector shows it
		public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
		// the enabled camera tagged MainCamera
		public static Camera main { get { return Engine.Live<Camera>().Find(c => c.enabled && c.CompareTag("MainCamera")); } }
	}

	public enum ParticleSystemStopAction { Disable = 1 }

	// the main module's settings (Unity's defaults); a placeholder emits no particle that outlives the duration
	public class ParticleSystem : Component
	{
		[NonSerialized] bool playing;
		[NonSerialized] float _time;
		float _duration = 5f;
		bool _loop = true, _playOnAwake = true;
		ParticleSystemStopAction _stopAction;

		public struct MainModule
		{
			readonly ParticleSystem s;
			internal MainModule(ParticleSystem s) { this.s = s; }
			public float duration { get { return s._duration; } set { s._duration = value; } }
			public bool loop { get { return s._loop; } set { s._loop = value; } }
			public bool playOnAwake { get { return s._playOnAwake; } set { s._playOnAwake = value; } }
			public ParticleSystemStopAction stopAction { get { return s._stopAction; } set { s._stopAction = value; } }
		}

		public MainModule main { get { return new MainModule(this); } }
		// with its child systems, as Unity's default
		public void Play() { foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) p.Begin(); }

		void Begin()
		{
			if (!playing) _time = 0f;
			playing = true;
		}

		// its object switched on (play on awake) or off (the system stops)
		internal void Activated(bool on)
		{
			if (!on) playing = false;
			else if (_playOnAwake) Begin();
		}

		// a system that does not loop ends after its duration, then does its stop action
		internal void Advance(float dt)
		{
			if (!playing || _loop) return;
			_time += dt;
			if (_time < _duration) return;
			playing = false;
			if (_stopAction == ParticleSystemStopAction.Disable) gameObject.SetActive(false);
		}
	}

	public enum ShadowResolution { Low = 0, Medium = 1, High = 2 }

	public static class QualitySettings
	{
		public static int antiAliasing { get; set; }
		public static int masterTextureLimit { get; set; }
		public static ShadowResolution shadowResolution { get; set; }

		static QualitySettings() { Clear(); }
		internal static void Clear()
		{
			antiAliasing = 2;
			masterTextureLimit = 0;
			shadowResolution = ShadowResolution.Medium;
		}
	}
}
