// Stand-in for UnityEngine.Object: names, destroyed-is-null equality, Destroy, Instantiate (deep copy of a hierarchy)
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] string _name;
		[NonSerialized] internal bool destroyed;

		public virtual string name { get { return _name; } set { _name = value; } }

		internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object u ? this == u : o == null && IsNull(this); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		// takes effect at the end of the frame
		public static void Destroy(Object obj) { if (!IsNull(obj)) Engine.pendingDestroy.Add(obj); }

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			// Only a GameObject or a Component works as the original. A null or destroyed original
			// ends in a NullReferenceException here, while Unity throws an ArgumentException. Any
			// other Object fails the cast, while Unity clones it.
			GameObject src = original as GameObject ?? ((Component)(Object)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(src, map);
			copy.name = src.name + "(Clone)";
			foreach (var pair in map)
				if (pair.Key is Component c) CopyFields(c, pair.Value, c.GetType(), typeof(Component), map);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			if (copy.inScene && copy.activeInHierarchy) Engine.ActivationChanged(copy, true);
			return (T)map[original];
		}

		static GameObject CopyTree(GameObject g, Dictionary<Object, Object> map)
		{
			var c = new GameObject(g.name, g.transform.GetType());
			c.tag = g.tag;
			c.layer = g.layer;
			c.self = g.self;
			map[g] = c;
			map[g.transform] = c.transform;
			foreach (var comp in g.components)
				if (!(comp is Transform)) { var n = (Component)Activator.CreateInstance(comp.GetType(), true); c.Attach(n); map[comp] = n; }
			foreach (Transform k in g.transform) CopyTree(k.gameObject, map).transform.SetParent(c.transform, false);
			return c;
		}

		static readonly object Skip = new object();
		static readonly Assembly engine = typeof(Object).Assembly;

		// Unity's serialization rule: public or [SerializeField], not [NonSerialized]; the stand-in's own fields all copy
		internal static bool Serialized(FieldInfo f, bool engineFields)
		{
			return !f.IsNotSerialized && !f.IsInitOnly
				&& (f.IsPublic || f.IsDefined(typeof(SerializeField), false) || engineFields && f.DeclaringType.Assembly == engine);
		}

		// a serializable custom class or struct (not a .NET library type)
		internal static bool Custom(Type t)
		{
			return t.Assembly == engine || t.IsSerializable && !t.Assembly.GetName().Name.StartsWith("System");
		}

		static void CopyFields(object src, object dst, Type t, Type stop, Dictionary<Object, Object> map)
		{
			for (; t != stop && t != null; t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (Serialized(f, true))
					{
						object v = CopyValue(f.GetValue(src), map);
						if (v != Skip) f.SetValue(dst, v);
					}
		}

		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string) return v;
			if (v is Delegate) return Skip;
			if (t.IsArray)
			{
				var a = (Array)v;
				if (a.Rank != 1) return Skip;
				var n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					object e = CopyValue(a.GetValue(i), map);
					if (e == Skip) return Skip;
					n.SetValue(e, i);
				}
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var n = (IList)Activator.CreateInstance(t);
				foreach (var e in (IList)v)
				{
					object c = CopyValue(e, map);
					if (c == Skip) return Skip;
					n.Add(c);
				}
				return n;
			}
			if (!Custom(t)) return Skip;
			if (t.IsValueType && t.Assembly == engine) return v;
			// Each custom class value gets its own copy, field by field. Two fields that shared
			// one instance end up with separate copies, as Unity's serialization also gives.
			object copy = Activator.CreateInstance(t, true);
			CopyFields(v, copy, t, typeof(object), map);
			return copy;
		}
	}
}
