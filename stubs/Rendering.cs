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

		public bool enabled { get; set; } = true;
		public Material[] sharedMaterials { get { return (Material[])_materials.Clone(); } set { _materials = (Material[])value.Clone(); instanced = false; } }
		public Material sharedMaterial { get { return _materials.Length > 0 ? _materials[0] : null; } set { sharedMaterials = new[] { value }; } }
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
		public Material material { get { var m = materials; return m.Length > 0 ? m[0] : null; } set { materials = new[] { value }; } }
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

	public class TextMesh : Component
	{
		string _text = "";
		public Color color { get; set; } = Color.white;
		public string text
		{
			get { return _text; }
			set
			{
				value = value ?? "";
				if (value == _text) return;
				_text = value;
				if (go.live) Engine.Out.WriteLine("TEXT " + name + ": " + value.Replace("\r\n", "\n").Replace("\n", "\\n"));
			}
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		// the enabled camera tagged MainCamera
		public static Camera main { get { return Engine.Live<Camera>().Find(c => c.enabled && c.CompareTag("MainCamera")); } }
	}

	public class ParticleSystem : Component
	{
		[NonSerialized] bool playing;
		public bool isPlaying { get { return playing; } }
		// with its child systems, as Unity's default
		public void Play() { foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) p.playing = true; }
		public void Stop() { foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) p.playing = false; }
	}

	public enum ShadowResolution { Low = 0, Medium = 1, High = 2, VeryHigh = 3 }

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
