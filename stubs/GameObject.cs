// Stand-in for UnityEngine's GameObject/Component/Behaviour and the scene (engine not rebuilt; plain, see README)
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		[NonSerialized] internal List<Component> components = new List<Component>();
		[NonSerialized] internal bool self = true, asset;
		[NonSerialized] Transform _transform;

		/// <summary>
		/// Any string is accepted as a tag here; Unity throws when a tag that is not defined in the
		/// project is assigned.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }

		// a UI object is made as new GameObject(name, typeof(RectTransform))
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			Type tt = Array.Find(components, x => typeof(Transform).IsAssignableFrom(x)) ?? typeof(Transform);
			Attach((Component)Activator.CreateInstance(tt, true));
			Engine.objects.Add(this);
			foreach (var t in components) if (t != tt) AddComponent(t);
		}

		public Transform transform { get { return _transform; } }
		public SceneManagement.Scene scene { get { return Engine.scene; } }
		public bool activeSelf { get { return self; } }
		public bool activeInHierarchy
		{
			get
			{
				for (var t = _transform; t != null; t = t.p) if (!t.gameObject.self) return false;
				return true;
			}
		}
		// part of the scene (not destroyed, not under a prefab asset)
		internal bool inScene
		{
			get
			{
				if (destroyed) return false;
				var t = _transform;
				while (t.p != null) t = t.p;
				return !t.gameObject.asset;
			}
		}
		internal bool live { get { return inScene && activeInHierarchy; } }

		public void SetActive(bool value)
		{
			if (self == value) return;
			bool was = live;
			self = value;
			// Unity prints nothing on activation; this stub writes SHOW or HIDE for a scene object
			// whose transform is a RectTransform.
			if (inScene && _transform is RectTransform) Engine.Out.WriteLine((value ? "SHOW " : "HIDE ") + name);
			if (was != live) Engine.ActivationChanged(this, !was);
		}

		public bool CompareTag(string t) { return tag == t; }

		internal void Attach(Component c)
		{
			c.go = this;
			components.Add(c);
			if (_transform == null) _transform = (Transform)c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (live && c is MonoBehaviour mb) Engine.Awaken(mb);
			return c;
		}

		public Component GetComponent(Type type) { return components.Find(c => type.IsInstanceOfType(c)); }
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public T[] GetComponents<T>() { return components.FindAll(c => c is T).ConvertAll(c => (T)(object)c).ToArray(); }

		public T GetComponentInChildren<T>(bool includeInactive = false) { return (T)(object)Children(typeof(T), includeInactive, null); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var l = new List<Component>();
			Children(typeof(T), includeInactive, l);
			return l.ConvertAll(c => (T)(object)c).ToArray();
		}
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			var l = new List<Component>();
			Children(type, includeInactive, l);
			return l.ToArray();
		}
		// depth first from this object; collects into all, or returns the first
		Component Children(Type type, bool inactive, List<Component> all)
		{
			return inactive || activeInHierarchy ? Collect(type, inactive, all) : null;
		}
		Component Collect(Type type, bool inactive, List<Component> all)
		{
			foreach (var c in components)
				if (type.IsInstanceOfType(c)) { if (all == null) return c; all.Add(c); }
			foreach (var k in _transform.kids)
				if (inactive || k.go.self)
				{
					var c = k.go.Collect(type, inactive, all);
					if (c != null) return c;
				}
			return null;
		}
		public T GetComponentInParent<T>(bool includeInactive = false)
		{
			for (var t = _transform; t != null; t = t.p)
				if (includeInactive || t.go.activeInHierarchy)
				{
					var c = t.go.GetComponent(typeof(T));
					if (c != null) return (T)(object)c;
				}
			return default(T);
		}

		// calls the named method (private too, with or without one parameter) on every MonoBehaviour of this active object
		public void SendMessage(string methodName) { SendMessage(methodName, null); }
		/// <summary>
		/// With no method of that name this stub does nothing, while Unity's default options log an
		/// error that the message has no receiver.
		/// </summary>
		public void SendMessage(string methodName, object value)
		{
			if (!activeInHierarchy) return;
			foreach (var c in components.ToArray())
				if (c is MonoBehaviour mb) Engine.Message(mb, methodName, value, true);
		}

		public static GameObject Find(string name)
		{
			string[] parts = name.Split('/');
			foreach (var g in Engine.objects)
			{
				if (g.name != parts[parts.Length - 1] || !g.live) continue;
				var t = g._transform;
				int i = parts.Length - 1;
				while (i > 0 && parts[i - 1] != "" && t.p != null && t.p.name == parts[i - 1]) { t = t.p; i--; }
				if (i == 0 || i == 1 && parts[0] == "" && t.p == null) return g;
			}
			return null;
		}
		/// <summary>
		/// A tag no live object carries gives null or an empty array here; Unity throws for a tag
		/// that is not defined.
		/// </summary>
		public static GameObject FindWithTag(string tag) { return Engine.objects.Find(g => g.tag == tag && g.live); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.objects.FindAll(g => g.tag == tag && g.live).ToArray(); }
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } }
		public bool CompareTag(string t) { return go.tag == t; }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return go.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return go.GetComponentsInChildren(type, includeInactive); }
		public T GetComponentInParent<T>(bool includeInactive = false) { return go.GetComponentInParent<T>(includeInactive); }
	}

	public class Behaviour : Component
	{
		bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (this is MonoBehaviour mb && mb.awoken && go.live) Engine.Message(mb, value ? "OnEnable" : "OnDisable", null, false);
			}
		}
		public bool isActiveAndEnabled { get { return _enabled && go.activeInHierarchy; } }
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
		public bool IsValid() { return name != null; }
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() { return Engine.scene; }
		/// <summary>
		/// Any scene with a name gives true here; Unity returns false for a scene that is not
		/// loaded.
		/// </summary>
		public static bool SetActiveScene(Scene scene) { return scene.IsValid(); }
	}
}
