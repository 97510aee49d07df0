// Stand-in for the parts of Unity (UnityEngine) that the game's scripts call: objects in a
// hierarchy, the MonoBehaviour life cycle and Invoke on the engine's clock, vectors, per-frame
// input, an orthographic camera, PlayerPrefs kept in a file and JsonUtility. It draws nothing and
// plays nothing; PlayerLoop is the engine's side, which the start in example/ drives.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		/// <summary>
		/// The object goes at the end of the frame. Destroy(null) does nothing.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if(obj != null)
				PlayerLoop.destroyed.Add((GameObject)obj);
		}

		/// <summary>
		/// Copies the object, its components (fields copied) and its children. Only the copy's root
		/// is renamed, to "name(Clone)".
		/// </summary>
		public static GameObject Instantiate(GameObject original)
		{
			GameObject obj = original.copy();
			obj.name = original.name + "(Clone)";
			return obj;
		}
	}

	public class GameObject : Object
	{
		public Transform transform;
		public bool activeSelf = true;
		List<Component> components = new List<Component>();

		/// <summary>
		/// A RectTransform among the components replaces the plain Transform, as on a UI object.
		/// </summary>
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			transform = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
			transform.gameObject = this;
			foreach(Type t in components)
			{
				if(t != typeof(RectTransform))
					AddComponent(t);
			}
		}

		public bool activeInHierarchy
		{
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			activeSelf = value;
			PlayerLoop.awake(this);
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			if(c is MonoBehaviour)
				PlayerLoop.behaviours.Add((MonoBehaviour)c);
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public T GetComponent<T>() where T : Component
		{
			if(transform is T)
				return (T)(Component)transform;
			foreach(Component c in components)
			{
				if(c is T)
					return (T)c;
			}
			return null;
		}

		internal IEnumerable<GameObject> tree()
		{
			yield return this;
			foreach(Transform t in transform.children)
			{
				foreach(GameObject obj in t.gameObject.tree())
					yield return obj;
			}
		}

		internal List<Component> componentList()
		{
			return components;
		}

		internal GameObject copy()
		{
			GameObject obj = new GameObject(name, transform.GetType());
			obj.activeSelf = activeSelf;
			obj.transform.localPosition = transform.localPosition;
			obj.transform.localScale = transform.localScale;
			foreach(Component c in components)
			{
				Component cc = c.copy();
				cc.gameObject = obj;
				obj.components.Add(cc);
				if(cc is MonoBehaviour)
					PlayerLoop.behaviours.Add((MonoBehaviour)cc);
			}
			foreach(Transform t in transform.children)
				t.gameObject.copy().transform.SetParent(obj.transform);
			return obj;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}

		internal virtual Component copy()
		{
			return (Component)MemberwiseClone();
		}
	}

	public class Transform : Component
	{
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Transform parent;
		public List<Transform> children = new List<Transform>();

		public void SetParent(Transform p)
		{
			if(parent != null)
				parent.children.Remove(this);
			parent = p;
			if(p != null)
				p.children.Add(this);
		}
	}

	public class RectTransform : Transform
	{
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		internal override Component copy()
		{
			MonoBehaviour b = (MonoBehaviour)base.copy();
			b.awoken = false;
			b.started = false;
			return b;
		}

		internal void call(string method)
		{
			MethodInfo m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if(m != null)
				m.Invoke(this, null);
		}

		public void Invoke(string methodName, float time)
		{
			InvokeRepeating(methodName, time, 0);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			PlayerLoop.invokes.Add(new PlayerLoop.Invocation { target = this, method = methodName, due = PlayerLoop.time + time, rate = repeatRate });
		}

		public void CancelInvoke(string methodName)
		{
			PlayerLoop.invokes.RemoveAll(i => i.target == this && i.method == methodName);
		}
	}

	/// <summary>
	/// The engine's side: the scene's behaviours, its clock and what is pending. Each Frame runs
	/// Awake and Start where due, then Update, then the Invokes that have come due, then the
	/// Destroys.
	/// </summary>
	public static class PlayerLoop
	{
		public static double time;
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Invocation> invokes = new List<Invocation>();
		internal static List<GameObject> destroyed = new List<GameObject>();

		internal class Invocation
		{
			public MonoBehaviour target;
			public string method;
			public double due;
			public float rate;
		}

		/// <summary>
		/// A new scene: the old one's objects, Invokes, input and camera are gone.
		/// </summary>
		public static void Clear()
		{
			behaviours.Clear();
			invokes.Clear();
			destroyed.Clear();
			time = 0;
			Camera.main = null;
			Input.mouseHeld = false;
			AudioSource.played.Clear();
		}

		internal static void awake(GameObject obj)
		{
			if(!obj.activeInHierarchy)
				return;
			foreach(GameObject o in new List<GameObject>(obj.tree()))
			{
				foreach(Component c in o.componentList().ToArray())
				{
					MonoBehaviour b = c as MonoBehaviour;
					if(b != null && !b.awoken && o.activeInHierarchy)
					{
						b.awoken = true;
						b.call("Awake");
					}
				}
			}
		}

		static bool running(MonoBehaviour b)
		{
			return behaviours.Contains(b) && b.enabled && b.gameObject.activeInHierarchy;
		}

		public static void Frame(float deltaTime)
		{
			time += deltaTime;
			foreach(MonoBehaviour b in behaviours.ToArray())
			{
				if(!b.awoken && b.gameObject.activeInHierarchy)
				{
					b.awoken = true;
					b.call("Awake");
				}
			}
			foreach(MonoBehaviour b in behaviours.ToArray())
			{
				if(!b.started && running(b))
				{
					b.started = true;
					b.call("Start");
				}
			}
			foreach(MonoBehaviour b in behaviours.ToArray())
			{
				if(b.started && running(b))
					b.call("Update");
			}
			while(true)
			{
				Invocation next = null;
				foreach(Invocation i in invokes)
				{
					if(i.due <= time && (next == null || i.due < next.due))
						next = i;
				}
				if(next == null)
					break;
				if(next.rate > 0)
					next.due += next.rate;
				else
					invokes.Remove(next);
				next.target.call(next.method);
			}
			foreach(GameObject obj in destroyed.ToArray())
			{
				obj.transform.SetParent(null);
				foreach(GameObject o in obj.tree())
				{
					behaviours.RemoveAll(b => b.gameObject == o);
					invokes.RemoveAll(i => i.target.gameObject == o);
				}
			}
			destroyed.Clear();
			Input.keyUp = KeyCode.None;
			Input.mouseDown = false;
			Input.mouseUp = false;
		}
	}

	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero
		{
			get { return new Vector2(0, 0); }
		}

		public float magnitude
		{
			get { return (float)Math.Sqrt(x * x + y * y); }
		}

		public static float Distance(Vector2 a, Vector2 b)
		{
			return new Vector2(a.x - b.x, a.y - b.y).magnitude;
		}

		public static bool operator ==(Vector2 a, Vector2 b)
		{
			return a.x == b.x && a.y == b.y;
		}

		public static bool operator !=(Vector2 a, Vector2 b)
		{
			return !(a == b);
		}

		public static implicit operator Vector2(Vector3 v)
		{
			return new Vector2(v.x, v.y);
		}

		public static implicit operator Vector3(Vector2 v)
		{
			return new Vector3(v.x, v.y, 0);
		}
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z = 0)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white
		{
			get { return new Color(1, 1, 1, 1); }
		}
	}

	public class Material : Object
	{
		public Color color = Color.white;
	}

	/// <summary>
	/// A named blank placeholder.
	/// </summary>
	public class Sprite : Object
	{
	}

	public static class Mathf
	{
		public static float Abs(float f)
		{
			return Math.Abs(f);
		}

		public static float Pow(float f, float p)
		{
			return (float)Math.Pow(f, p);
		}
	}

	public static class Random
	{
		static System.Random rand = new System.Random();

		/// <summary>
		/// The int form excludes max.
		/// </summary>
		public static int Range(int min, int max)
		{
			return rand.Next(min, max);
		}

		public static float Range(float min, float max)
		{
			return min + (float)rand.NextDouble() * (max - min);
		}
	}

	public enum KeyCode
	{
		None,
		LeftArrow,
		RightArrow,
		UpArrow,
		DownArrow
	}

	/// <summary>
	/// Input for one frame, set by the start before each frame. Only mouse button 0 exists;
	/// mousePosition is in screen pixels, origin bottom-left.
	/// </summary>
	public static class Input
	{
		public static KeyCode keyUp;
		public static bool mouseDown;
		public static bool mouseHeld;
		public static bool mouseUp;
		public static Vector3 mousePosition;

		public static bool GetKeyUp(KeyCode key)
		{
			return key == keyUp;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && mouseDown;
		}

		public static bool GetMouseButton(int button)
		{
			return button == 0 && mouseHeld;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && mouseUp;
		}
	}

	/// <summary>
	/// An orthographic camera over a screen of pixelWidth by pixelHeight.
	/// </summary>
	public class Camera : Behaviour
	{
		public static Camera main;
		public float orthographicSize = 5;
		public int pixelWidth = 720;
		public int pixelHeight = 1280;

		public float aspect
		{
			get { return (float)pixelWidth / pixelHeight; }
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 c = transform.localPosition;
			return new Vector3(c.x + (position.x / pixelWidth * 2 - 1) * orthographicSize * aspect, c.y + (position.y / pixelHeight * 2 - 1) * orthographicSize, c.z + position.z);
		}
	}

	public enum SystemLanguage
	{
		Chinese,
		ChineseSimplified,
		ChineseTraditional,
		English
	}

	public static class Application
	{
		/// <summary>
		/// From the machine's UI culture (LANG): Chinese for zh, English for any other.
		/// </summary>
		public static SystemLanguage systemLanguage
		{
			get { return CultureInfo.CurrentUICulture.Name.StartsWith("zh") ? SystemLanguage.Chinese : SystemLanguage.English; }
		}
	}

	/// <summary>
	/// Play adds the name of the source's object to played, which the start shows and clears.
	/// </summary>
	public class AudioSource : Behaviour
	{
		public static List<string> played = new List<string>();

		public void Play()
		{
			played.Add(gameObject.name);
		}
	}

	/// <summary>
	/// Strings kept in a JSON file, written at every SetString: the PLAYERPREFS_FILE environment
	/// variable, else .nines-playerprefs.json in the home folder. Tests set path.
	/// </summary>
	public static class PlayerPrefs
	{
		public static string path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".nines-playerprefs.json");

		static Dictionary<string, string> load()
		{
			if(!File.Exists(path))
				return new Dictionary<string, string>();
			return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path));
		}

		public static string GetString(string key, string defaultValue)
		{
			string value;
			return load().TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Dictionary<string, string> prefs = load();
			prefs[key] = value;
			File.WriteAllText(path, JsonSerializer.Serialize(prefs));
		}
	}

	/// <summary>
	/// Public fields only, as Unity's.
	/// </summary>
	public static class JsonUtility
	{
		static JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

		public static string ToJson(object obj)
		{
			return JsonSerializer.Serialize(obj, obj.GetType(), options);
		}

		public static T FromJson<T>(string json)
		{
			return JsonSerializer.Deserialize<T>(json, options);
		}
	}
}
