// Stand-in for the Unity engine: the scene loader, the frame loop and the player's commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public static class Engine
	{
		internal class Action { public int number; public string text; }
		class Control { public int number; public string kind, text; public string[] items; public bool enabled, visible; }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly Dictionary<string, System.Action> scenes = new Dictionary<string, System.Action>();
		static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
		static List<Control> drawn = new List<Control>(), last = new List<Control>();
		static Action pending;
		static GameObject hovered;
		static int frameCount;

		/// <summary>The objects of the scene that is loaded.</summary>
		public static IReadOnlyList<GameObject> Objects { get { return objects; } }

		public static void RegisterScene(string name, System.Action builder) { scenes[name] = builder; }

		/// <summary>Reads commands until quit, the end of input or Application.Quit, printing the screen after each.</summary>
		public static void Run(string scene, TextReader input, TextWriter output)
		{
			output.Write(Start(scene));
			string line;
			while (!Application.quitting && (line = input.ReadLine()) != null)
			{
				try
				{
					if (line.Trim().Length > 0)
						output.Write(Execute(line));
				}
				catch (Exception exception) when (exception is FormatException || exception is ArgumentException || exception is IndexOutOfRangeException)
				{
					output.Write("cannot read " + line + "\n");
				}
			}
		}

		/// <summary>Starts anew on a scene, runs its first frame and gives the screen.</summary>
		public static string Start(string scene)
		{
			Time.timeScale = 1;
			Time.time = 0;
			Input.keysDown.Clear();
			Input.axes.Clear();
			Input.mousePosition = new Vector3();
			AudioListener.volume = 1;
			AudioListener.pause = Application.quitting = false;
			Application.LoadLevel(scene);
			LoadLevel();
			RunFrames(1);
			return Screen();
		}

		public static string Execute(string command)
		{
			string[] words = command.Trim().Split(new[] { ' ' }, 2);
			string rest = words.Length > 1 ? words[1].Trim() : string.Empty;
			int frames = 2;
			switch (words[0])
			{
				case "look":
					return Screen();
				case "click":
					pending = Target(rest);
					if (pending == null)
						return "no enabled control " + rest + "\n";
					break;
				case "type":
					string[] field = rest.Split(new[] { ' ' }, 2);
					pending = new Action { number = int.Parse(field[0].TrimStart('#')), text = field.Length > 1 ? field[1] : string.Empty };
					break;
				case "key":
					Input.keysDown.Add(rest.ToLowerInvariant());
					break;
				case "axis":
					int space = rest.LastIndexOf(' ');
					Input.axes[rest.Substring(0, space)] = Number(rest.Substring(space + 1));
					break;
				case "mouse":
					string[] point = rest.Split(' ');
					Input.mousePosition = new Vector3(Number(point[0]), Number(point[1]), 0);
					break;
				case "point":
					GameObject target = objects.Find(o => o.name == rest);
					if (target == null || Camera.main == null)
						return "nothing named " + rest + " in view\n";
					Vector3 screenPoint = Camera.main.WorldToScreenPoint(target.transform.position);
					Input.mousePosition = new Vector3(screenPoint.x, screenPoint.y, 0);
					break;
				case "press":
					Input.mouseDown = true;
					break;
				case "wait":
					frames = (int)Math.Round(Number(rest) / Time.frameStep);
					break;
				case "quit":
					Application.Quit();
					return string.Empty;
				default:
					return "unknown command " + words[0] + "\n";
			}
			RunFrames(frames);
			return Screen();
		}

		static float Number(string text) { return float.Parse(text, CultureInfo.InvariantCulture); }

		static Action Target(string text)
		{
			if (text.StartsWith("#"))
				return new Action { number = int.Parse(text.Substring(1)) };
			Control control = last.Find(c => c.enabled && c.visible &&
				(c.items != null ? c.items.Contains(text) : (c.kind == "Button" || c.kind == "Toggle") && c.text == text));
			return control == null ? null : new Action { number = control.number, text = text };
		}

		/// <summary>The visible controls of the last frame, then in a scene with a camera each part.</summary>
		static string Screen()
		{
			StringBuilder screen = new StringBuilder("== " + Application.loadedLevelName + " ==\n");
			foreach (Control control in last.Where(c => c.visible))
				screen.AppendFormat("#{0} {1} {2}{3}\n", control.number, control.kind, control.text.Replace("\n", " / "), control.enabled ? string.Empty : " (disabled)");
			Camera camera = Camera.main;
			foreach (GameObject part in objects.Where(o => camera != null && o.GetComponent<SphereCollider>() != null && o.renderer != null))
			{
				Vector3 point = camera.WorldToScreenPoint(part.transform.position);
				screen.AppendFormat(CultureInfo.InvariantCulture, "part {0} [{1}] at ({2:0}, {3:0}) colour {4}\n", part.name, part.tag, point.x, point.y, part.renderer.materials[0].color);
			}
			return screen.ToString();
		}

		static void RunFrames(int count)
		{
			for (int i = 0; i < count && !Application.quitting; i++)
				RunFrame();
		}

		static void RunFrame()
		{
			frameCount++;
			Time.time += Time.deltaTime;
			Event.current = new Event
			{
				type = Input.mouseDown ? EventType.MouseDown : EventType.Repaint,
				mousePosition = new Vector2(Input.mousePosition.x, UnityEngine.Screen.height - Input.mousePosition.y)
			};
			foreach (MonoBehaviour behaviour in Behaviours().Where(b => !b.started))
			{
				behaviour.started = true;
				Send(behaviour, "Start");
			}
			MouseMessages();
			SendAll("Update");
			foreach (Coroutine coroutine in coroutines.ToList())
				if (!coroutine.done && Ready(coroutine))
					Step(coroutine);
			coroutines.RemoveAll(c => c.done);
			SendAll("LateUpdate");
			drawn = new List<Control>();
			// OnGUI runs once per behaviour each frame here. Unity calls it for every GUI event,
			// with at least a layout pass and a repaint pass per frame, so here a script's OnGUI
			// sees only one Event.current per frame.
			foreach (MonoBehaviour behaviour in Behaviours())
			{
				GUI.Reset();
				Send(behaviour, "OnGUI");
			}
			last = drawn;
			pending = null;
			Input.keysDown.Clear();
			Input.mouseDown = false;
			if (Application.levelToLoad != null)
				LoadLevel();
		}

		/// <summary>The old scene's objects and coroutines go, the builder runs, then Awake on the whole scene.</summary>
		static void LoadLevel()
		{
			string name = Application.levelToLoad;
			Application.levelToLoad = null;
			objects.Clear();
			coroutines.Clear();
			hovered = null;
			scenes[name]();
			Application.loadedLevelName = name;
			foreach (MonoBehaviour behaviour in Behaviours())
				Send(behaviour, "Awake");
		}

		static List<MonoBehaviour> Behaviours()
		{
			return objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
		}

		static void SendAll(string message)
		{
			foreach (MonoBehaviour behaviour in Behaviours())
				Send(behaviour, message);
		}

		static void SendTo(GameObject gameObject, string message)
		{
			foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToList())
				Send(behaviour, message);
		}

		/// <summary>Calls the method of that name, public or private, as the engine does; an exception is logged.</summary>
		static void Send(MonoBehaviour behaviour, string message)
		{
			Type type = behaviour.GetType();
			MethodInfo method;
			if (!messages.TryGetValue(type.FullName + "." + message, out method))
				messages[type.FullName + "." + message] = method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			try
			{
				// The method's return value is dropped, so a Start or other message declared as
				// IEnumerator never runs its body here. Unity runs such a Start as a coroutine.
				if (method != null)
					method.Invoke(behaviour, null);
			}
			catch (TargetInvocationException exception)
			{
				Console.Error.WriteLine("{0}.{1}: {2}", type.Name, message, exception.InnerException);
			}
		}

		/// <summary>OnMouseOver while the mouse ray meets an object's collider, OnMouseExit when it leaves, OnMouseDown on a press.</summary>
		static void MouseMessages()
		{
			GameObject hit = null;
			RaycastHit raycastHit;
			if (Camera.main != null && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out raycastHit, float.MaxValue))
				hit = raycastHit.transform.gameObject;
			if (hovered != null && hovered != hit)
				SendTo(hovered, "OnMouseExit");
			hovered = hit;
			if (hit == null)
				return;
			// Only OnMouseOver, OnMouseExit and OnMouseDown are sent here. Unity also sends
			// OnMouseEnter when the mouse first meets a collider, and OnMouseUp and
			// OnMouseUpAsButton on release; scripts never get those here.
			SendTo(hit, "OnMouseOver");
			if (Input.mouseDown)
				SendTo(hit, "OnMouseDown");
		}

		internal static Action Draw(string kind, string text, string[] items = null)
		{
			Control control = new Control { number = drawn.Count + 1, kind = kind, text = text ?? string.Empty, items = items, enabled = GUI.enabled, visible = GUI.color.a > 0 };
			drawn.Add(control);
			return pending != null && pending.number == control.number && control.enabled ? pending : null;
		}

		internal static string Field(string kind, string shown, string value, int maxLength)
		{
			Action action = Draw(kind, shown);
			if (action == null || action.text == null)
				return value;
			return action.text.Length > maxLength ? action.text.Substring(0, maxLength) : action.text;
		}

		/// <summary>Runs a coroutine to its next yield; an exception ends it and is logged.</summary>
		internal static void Step(Coroutine coroutine)
		{
			try
			{
				coroutine.done = !coroutine.routine.MoveNext();
				coroutine.yieldFrame = frameCount;
				WaitForSeconds wait = coroutine.routine.Current as WaitForSeconds;
				if (!coroutine.done && wait != null)
					coroutine.resumeAt = Time.time + wait.seconds;
			}
			catch (Exception exception)
			{
				coroutine.done = true;
				Console.Error.WriteLine("{0} coroutine: {1}", coroutine.owner.GetType().Name, exception);
			}
		}

		/// <summary>null waits a frame, WaitForSeconds scaled time, a Coroutine its end; a WWW is done already.</summary>
		static bool Ready(Coroutine coroutine)
		{
			if (frameCount <= coroutine.yieldFrame || !objects.Contains(coroutine.owner.gameObject))
				return false;
			object wait = coroutine.routine.Current;
			if (wait is WaitForSeconds)
				return Time.time >= coroutine.resumeAt - 1e-4;
			if (wait is Coroutine)
				return ((Coroutine)wait).done;
			return true;
		}
	}
}
