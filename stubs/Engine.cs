// Not a Unity type: the stand-in's run loop, lifecycle, coroutine runner, input script and inspector.
//
// Host / tests API:
//   Engine.Reset()                    empty scene, time 0, input cleared, Random re-seeded from JS5_SEED when set, Out = Console.Out
//   Engine.Out                        where SOUND/TEXT/SHOW/HIDE/LOG/INSPECT/EXCEPTION/ERROR lines go
//   Engine.Frame(), RunSeconds(s)     one frame of 1/30 s; round(s*30) frames
//   Engine.Execute(line), Run(reader) input script commands (see Execute); Execute returns false on quit
//   Engine.MakeAsset(root)            the hierarchy becomes a prefab: out of the scene, no lifecycle, only for Instantiate.
//                                     Call it right after `new GameObject(..)` so no Awake runs while the prefab is built.
// Scene building: new GameObject(name) / new GameObject(name, typeof(RectTransform)) for UI objects, AddComponent,
//   fields set by reflection; Animator.SetBone(HumanBodyBones, Transform) names the humanoid bones;
//   new RuntimeAnimatorController(clips, layerNames, defaultStates); new AnimationClip(name, length, loop) + AddEvent;
//   AudioClip.Create(name, lengthSamples, channels, frequency, false); new Mesh() + AddBlendShapeFrame(name, 100, null, null, null);
//   new Material(name).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static TextWriter Out = Console.Out;
		/// <summary>
		/// Every frame lasts exactly 1/30 s and FixedUpdate runs once per frame, unlike Unity,
		/// where frame time follows the real clock and FixedUpdate runs zero or more times per
		/// frame on its own fixed step.
		/// </summary>
		internal const float dt = 1f / 30f;
		internal static double time;
		internal static readonly SceneManagement.Scene scene = new SceneManagement.Scene { name = "js5" };
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Action> redraw = new List<Action>();
		static readonly Assembly engine = typeof(Engine).Assembly;
		static readonly CultureInfo inv = CultureInfo.InvariantCulture;

		public static void Reset()
		{
			objects.Clear();
			pendingDestroy.Clear();
			coroutines.Clear();
			redraw.Clear();
			time = 0;
			Time.frameCount = 0;
			Input.Clear();
			Physics.Clear();
			QualitySettings.Clear();
			string seed = Environment.GetEnvironmentVariable("JS5_SEED");
			if (seed != null) Random.InitState(int.Parse(seed));
			Out = Console.Out;
		}

		public static void MakeAsset(GameObject root)
		{
			bool was = root.live;
			root.asset = true;
			if (was) ActivationChanged(root, false);
		}

		// Start for new components, FixedUpdate, physics, Update, animators and agents, coroutines, LateUpdate, destroys
		public static void Frame()
		{
			Time.frameCount++;
			time = (Time.frameCount - 1) * (double)dt;
			Pass(null);
			Pass("FixedUpdate");
			Physics.Step();
			Pass("Update");
			foreach (var a in Live<Animator>()) if (a.enabled) a.Advance(dt);
			foreach (var a in Live<AI.NavMeshAgent>()) if (a.enabled) a.Advance(dt);
			foreach (var p in Live<ParticleSystem>()) p.Advance(dt);
			ResumeCoroutines();
			Pass("LateUpdate");
			while (pendingDestroy.Count > 0)
			{
				var list = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (var o in list)
					if (!o.destroyed)
					{
						if (o is GameObject g) DestroyTree(g, true);
						else if (o is Component c) DestroyComponent(c);
						else o.destroyed = true;
					}
			}
			foreach (var d in redraw) d();
			redraw.Clear();
		}

		public static void RunSeconds(float seconds)
		{
			for (int n = (int)Math.Round(seconds * 30.0, MidpointRounding.AwayFromZero); n > 0; n--) Frame();
		}

		// ---- lifecycle ----

		internal static List<T> Live<T>() where T : Component
		{
			var l = new List<T>();
			foreach (var g in objects.ToArray())
				if (g.live) foreach (var c in g.components) if (c is T t) l.Add(t);
			return l;
		}

		// msg null: only Start for the components that have not started
		static void Pass(string msg)
		{
			foreach (var b in Live<MonoBehaviour>())
			{
				if (!b.awoken || !b.enabled || !b.go.live) continue;
				if (!b.started) { b.started = true; Message(b, "Start", null, false); }
				if (msg != null && b.enabled && b.go.live) Message(b, msg, null, false);
			}
		}

		internal static void Awaken(MonoBehaviour mb)
		{
			mb.awoken = true;
			Message(mb, "Awake", null, false);
			if (mb.enabled && mb.go.live) Message(mb, "OnEnable", null, false);
		}

		// g (and its active children) became active (Awake the first time, OnEnable) or inactive (OnDisable, coroutines stop)
		internal static void ActivationChanged(GameObject g, bool now)
		{
			foreach (var c in g.components.ToArray())
				if (c is MonoBehaviour mb)
				{
					if (now)
					{
						if (!mb.awoken) Awaken(mb);
						else if (mb.enabled) Message(mb, "OnEnable", null, false);
					}
					else
					{
						if (mb.awoken && mb.enabled) Message(mb, "OnDisable", null, false);
						StopCoroutines(mb, co => true);
					}
				}
				else if (c is ParticleSystem ps) ps.Activated(now);
			foreach (var k in g.transform.kids.ToArray()) if (k.go.self) ActivationChanged(k.go, now);
		}

		static void DestroyTree(GameObject g, bool top)
		{
			foreach (var k in g.transform.kids.ToArray()) DestroyTree(k.go, false);
			foreach (var c in g.components.ToArray()) DestroyComponent(c);
			if (top && g.transform.p != null) g.transform.p.kids.Remove(g.transform);
			g.destroyed = true;
			objects.Remove(g);
		}

		static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				if (mb.awoken && mb.enabled && mb.go.live) Message(mb, "OnDisable", null, false);
				if (mb.awoken) Message(mb, "OnDestroy", null, false);
				StopCoroutines(mb, co => true);
			}
			c.destroyed = true;
			if (!(c is Transform)) c.go.components.Remove(c);
		}

		// ---- calling game code by name ----

		static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();

		// instance methods of that name with at most one parameter, private too, the one-parameter ones first
		internal static MethodInfo[] Methods(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out var r)) return r;
			var l = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1
						&& !l.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition()))
						l.Add(m);
			return methods[(type, name)] = l.OrderByDescending(m => m.GetParameters().Length).ToArray();
		}

		/// <summary>
		/// The invoked method's return value is dropped, so an IEnumerator Start never runs its
		/// body here, whereas Unity starts such a Start as a coroutine.
		/// </summary>
		internal static void Message(MonoBehaviour mb, string name, object arg, bool withArg)
		{
			foreach (var m in Methods(mb.GetType(), name))
			{
				var ps = m.GetParameters();
				if (ps.Length == 0) { Invoke(mb, m, null, null); return; }
				Type pt = ps[0].ParameterType;
				if (withArg && (arg == null ? !pt.IsValueType : pt.IsInstanceOfType(arg))) { Invoke(mb, m, new[] { arg }, null); return; }
			}
		}

		internal static void Invoke(object target, MethodInfo m, object[] args, string where)
		{
			try { m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null); }
			catch (Exception e) { Report(e, where ?? Describe(m)); }
		}

		internal static void Safe(Action a)
		{
			try { a(); }
			catch (Exception e) { Report(e, null); }
		}

		// "EXCEPTION <Type.Method>: <ExceptionType>: <message>" and the first game stack frame; the run goes on
		internal static void Report(Exception e, string where)
		{
			// Exceptions are caught and written to Out with a single stack frame, where Unity logs
			// them with the full trace to its console; in both, other scripts keep running.
			StackFrame frame = null;
			foreach (var f in new StackTrace(e, true).GetFrames())
			{
				var m = f.GetMethod();
				if (m != null && m.DeclaringType != null && m.Module.Assembly != engine && !m.Module.Assembly.GetName().Name.StartsWith("System"))
				{ frame = f; break; }
			}
			Out.WriteLine("EXCEPTION " + (where ?? (frame != null ? Describe(frame.GetMethod()) : "?")) + ": " + e.GetType().Name + ": " + e.Message);
			if (frame == null) return;
			string file = frame.GetFileName();
			if (file != null)
			{
				int i = file.Replace('\\', '/').LastIndexOf("/src/", StringComparison.Ordinal);
				file = " (" + (i >= 0 ? file.Substring(i + 1) : Path.GetFileName(file)) + ":" + frame.GetFileLineNumber() + ")";
			}
			Out.WriteLine("  at " + Describe(frame.GetMethod()) + file);
		}

		// Type.Method, also for iterator (coroutine) and lambda bodies
		static string Describe(MethodBase m) { return Describe(m.DeclaringType, m.Name); }
		static string Describe(Type t, string n)
		{
			if (t.Name.StartsWith("<"))
			{
				if (t.Name.Contains(">d__")) n = t.Name;
				t = t.DeclaringType;
			}
			if (n.StartsWith("<")) n = n.Substring(1, n.IndexOf('>') - 1);
			return t.Name + "." + n;
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			if (!mb.go.activeInHierarchy)
			{
				Out.WriteLine("LOG Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = mb, routine = routine };
			co.stack.Add(routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour mb, Predicate<Coroutine> which)
		{
			foreach (var co in coroutines) if (co.owner == mb && which(co)) co.done = true;
		}

		// runs the coroutine up to its next yield
		static void Step(Coroutine co)
		{
			co.frame = Time.frameCount;
			while (true)
			{
				var top = co.stack[co.stack.Count - 1];
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e)
				{
					Report(e, top == null ? null : Describe(top.GetType(), "MoveNext"));
					co.done = true;
					return;
				}
				if (co.done) return;
				if (!more)
				{
					co.stack.RemoveAt(co.stack.Count - 1);
					if (co.stack.Count > 0) continue;
					co.done = true;
					// a coroutine waiting for this one goes on in the same frame
					foreach (var w in coroutines.ToArray())
						if (w.waitFor == co && !w.done) { w.waitFor = null; Step(w); }
					return;
				}
				switch (top.Current)
				{
					case WaitForSeconds w: co.wakeAt = time + w.seconds; return;
					case Coroutine c:
						if (c.done) continue;
						co.waitFor = c;
						return;
					case IEnumerator e: co.stack.Add(e); continue;
					// Any other yielded value, null included, resumes on the next frame's
					// coroutine pass after Update; Unity gives some yield instructions other
					// timing, such as the end of the frame or after FixedUpdate.
					default: return;
				}
			}
		}

		static void ResumeCoroutines()
		{
			foreach (var co in coroutines.ToArray())
			{
				if (co.done || co.frame == Time.frameCount) continue;
				if (co.waitFor != null)
				{
					if (!co.waitFor.done) continue;
					co.waitFor = null;
				}
				if (time + 1e-6 < co.wakeAt) continue;
				Step(co);
			}
			coroutines.RemoveAll(c => c.done);
		}

		// ---- the input script ----

		public static void Run(TextReader reader)
		{
			string line;
			while ((line = reader.ReadLine()) != null)
				if (!Execute(line)) return;
		}

		// wait S | frames N | press/hold/release KEY | axis NAME VALUE | click NAME | slide NAME V | toggle NAME
		// | type NAME TEXT | inspect NAME | quit     (KEY: a KeyCode name, a digit for Alpha0-9, or Mouse0..2)
		public static bool Execute(string line)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) return true;
			int sp = line.IndexOf(' ');
			string cmd = sp < 0 ? line : line.Substring(0, sp), rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
			int last = rest.LastIndexOf(' ');
			string head = last < 0 ? rest : rest.Substring(0, last).Trim(), tail = last < 0 ? "" : rest.Substring(last + 1);
			KeyCode key;
			switch (cmd)
			{
				case "quit": return false;
				case "wait":
					if (!float.TryParse(rest, NumberStyles.Float, inv, out float s)) break;
					RunSeconds(s);
					return true;
				case "frames":
					if (!int.TryParse(rest, out int n)) break;
					for (; n > 0; n--) Frame();
					return true;
				case "press":
					if (!ParseKey(rest, out key)) break;
					KeyFrame(key, true);
					KeyFrame(key, false);
					return true;
				case "hold":
				case "release":
					if (!ParseKey(rest, out key)) break;
					KeyFrame(key, cmd == "hold");
					return true;
				case "axis":
					if (!float.TryParse(tail, NumberStyles.Float, inv, out float v) || !Input.axes.ContainsKey(head)) break;
					Input.axes[head] = v;
					return true;
				case "click":
					var button = Control<UI.Button>(rest);
					// A click calls the button's listeners directly rather than through pointer
					// events and an EventSystem as in Unity.
					if (button != null) Use(button, () => button.onClick.Invoke());
					return true;
				case "slide":
					if (!float.TryParse(tail, NumberStyles.Float, inv, out float value)) break;
					var slider = Control<UI.Slider>(head);
					if (slider != null) Use(slider, () => slider.value = value);
					return true;
				case "toggle":
					var toggle = Control<UI.Toggle>(rest);
					if (toggle != null) Use(toggle, () => toggle.isOn = !toggle.isOn);
					return true;
				case "type":
					int sp2 = rest.IndexOf(' ');
					string text = sp2 < 0 ? "" : rest.Substring(sp2 + 1);
					var field = Control<UI.InputField>(sp2 < 0 ? rest : rest.Substring(0, sp2));
					if (field != null) Use(field, () => { field.text = text; field.onEndEdit.Invoke(field.text); });
					return true;
				case "inspect":
					Inspect(rest);
					return true;
				default:
					Out.WriteLine("ERROR unknown command: " + line);
					return true;
			}
			Out.WriteLine("ERROR bad argument: " + line);
			return true;
		}

		static bool ParseKey(string s, out KeyCode key)
		{
			if (s.Length == 1 && char.IsDigit(s[0])) { key = KeyCode.Alpha0 + (s[0] - '0'); return true; }
			return Enum.TryParse(s, true, out key) && s.Length > 0 && !char.IsDigit(s[0]) && Enum.IsDefined(typeof(KeyCode), key);
		}

		static void KeyFrame(KeyCode key, bool down)
		{
			if (down ? Input.held.Add(key) : Input.held.Remove(key)) (down ? Input.down : Input.up).Add(key);
			Frame();
			Input.down.Clear();
			Input.up.Clear();
		}

		static T Control<T>(string name) where T : Component
		{
			var g = GameObject.Find(name);
			if (g == null) { Out.WriteLine("ERROR no object: " + name); return null; }
			var c = g.GetComponent<T>();
			if (c == null) Out.WriteLine("ERROR no " + typeof(T).Name + " on: " + name);
			return c;
		}

		// a click on a control that is not interactable does nothing; one frame follows
		static void Use(UI.Selectable control, Action act)
		{
			if (control.interactable && control.isActiveAndEnabled) Safe(act);
			Frame();
		}

		// ---- inspect ----

		static void Inspect(string name)
		{
			var g = GameObject.Find(name) ?? objects.Find(o => o.inScene && o.name == name);
			if (g == null) { Out.WriteLine("ERROR no object: " + name); return; }
			Out.WriteLine("INSPECT " + g.name + " pos " + Vec(g.transform.position.x, g.transform.position.y, g.transform.position.z));
			foreach (var c in g.components)
			{
				string type = c.GetType().Name;
				bool any = false;
				foreach (var f in Fields(c.GetType(), typeof(Component)))
				{
					string s = Format(f.GetValue(c), 0);
					if (s == null) continue;
					Out.WriteLine("  " + type + "." + f.Name + " = " + s);
					any = true;
				}
				if (!any) Out.WriteLine("  " + type);
			}
		}

		// serialized fields as the Inspector shows them, base class first
		static IEnumerable<FieldInfo> Fields(Type t, Type stop)
		{
			var chain = new List<Type>();
			for (; t != stop && t != null; t = t.BaseType) chain.Insert(0, t);
			return chain.SelectMany(x => x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				.Where(f => Object.Serialized(f, false));
		}

		static string Vec(params float[] v) { return "(" + string.Join(", ", v.Select(x => x.ToString("0.00", inv))) + ")"; }

		// a readable value, or null when Unity would not serialize it
		static string Format(object v, int depth)
		{
			switch (v)
			{
				case null: return "null";
				case Object o: return Object.IsNull(o) ? "null" : o.name;
				case string s: return "\"" + s + "\"";
				case bool b: return b ? "true" : "false";
				case Enum e: return e.ToString();
				case Delegate _: return null;
			}
			Type t = v.GetType();
			if (t.IsPrimitive) return Convert.ToString(v, inv);
			if (depth > 4) return null;
			if (v is IList list && (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
			{
				var items = new List<string>();
				foreach (var x in list)
				{
					string s = Format(x, depth + 1);
					if (s == null) return null;
					items.Add(s);
				}
				return "[" + list.Count + "]" + (items.Count > 0 ? " " + string.Join(", ", items) : "");
			}
			if (!Object.Custom(t)) return null;
			if (t.IsValueType && t.Assembly == engine && t.GetFields(BindingFlags.Instance | BindingFlags.Public).All(f => f.FieldType == typeof(float)))
				return Vec(t.GetFields(BindingFlags.Instance | BindingFlags.Public).Select(f => (float)f.GetValue(v)).ToArray());
			var parts = new List<string>();
			foreach (var f in Fields(t, typeof(object)))
			{
				string s = Format(f.GetValue(v), depth + 1);
				if (s != null) parts.Add(f.Name + "=" + s);
			}
			return "{" + string.Join(", ", parts) + "}";
		}
	}
}
