// Stand-in for the Unity engine: scene objects, their components and the assets they hold.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		public string name;
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		internal readonly List<Component> components = new List<Component>();
		public readonly Transform transform;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public Component GetComponent(Type type)
		{
			return components.Find(type.IsInstanceOfType);
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
	}

	public class MonoBehaviour : Component
	{
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine { routine = routine, owner = this };
			Engine.Step(coroutine);
			if (!coroutine.done)
				Engine.coroutines.Add(coroutine);
			return coroutine;
		}
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation = new Quaternion(0, 0, 0, 1);

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value.x, value.y, value.z); }
		}
	}

	public class AudioClip : Object
	{
		public float length;
	}

	/// <summary>No sound is played: the source keeps its clip and whether it plays.</summary>
	public class AudioSource : Component
	{
		public AudioClip clip;
		public bool isPlaying;

		/// <summary>
		/// isPlaying stays true here until Stop is called, while in Unity it turns false once a
		/// clip that does not loop ends. PlayOneShot below plays nothing and leaves isPlaying
		/// unchanged.
		/// </summary>
		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
	}

	/// <summary>No animation is played: the animator keeps its parameters and layer weights.</summary>
	public class Animator : Component
	{
		public int layerCount = 1;
		public readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();
		public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

		public void SetLayerWeight(int layerIndex, float weight) { layerWeights[layerIndex] = weight; }
		public void SetBool(string name, bool value) { bools[name] = value; }
	}

	public class Material : Object
	{
		public Color color;
	}

	public class Renderer : Component
	{
		public Material[] materials = new Material[0];
	}

	public class SphereCollider : Component
	{
		public float radius = 0.5f;
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		public Transform transform;
		public float distance;
	}

	public static class Physics
	{
		/// <summary>The nearest sphere collider that the ray meets within range.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float range)
		{
			hit = new RaycastHit { distance = float.MaxValue };
			foreach (GameObject gameObject in Engine.objects)
			{
				SphereCollider collider = gameObject.GetComponent<SphereCollider>();
				if (collider == null)
					continue;
				Vector3 toCentre = gameObject.transform.position - ray.origin;
				float along = toCentre.Dot(ray.direction);
				float squared = toCentre.Dot(toCentre) - along * along;
				float radius2 = collider.radius * collider.radius;
				if (squared > radius2)
					continue;
				float distance = along - (float)Math.Sqrt(radius2 - squared);
				if (distance < 0)
					distance = along + (float)Math.Sqrt(radius2 - squared);
				if (distance >= 0 && distance <= range && distance < hit.distance)
					hit = new RaycastHit { transform = gameObject.transform, distance = distance };
			}
			return hit.transform != null;
		}
	}

	/// <summary>A perspective camera over the 1280 x 720 screen; screen points have y up.</summary>
	public class Camera : Component
	{
		public float fieldOfView = 60;

		public static Camera main
		{
			get
			{
				// Any object with a Camera counts here, whereas Unity's Camera.main is the first
				// enabled camera tagged MainCamera.
				foreach (GameObject gameObject in Engine.objects)
					if (gameObject.GetComponent<Camera>() != null)
						return gameObject.GetComponent<Camera>();
				return null;
			}
		}

		float PixelsPerUnit { get { return Screen.height / 2f / (float)Math.Tan(fieldOfView * Math.PI / 360); } }

		public Ray ScreenPointToRay(Vector3 point)
		{
			Vector3 local = new Vector3((point.x - Screen.width / 2f) / PixelsPerUnit, (point.y - Screen.height / 2f) / PixelsPerUnit, 1);
			return new Ray(transform.position, transform.rotation * local);
		}

		public Vector3 WorldToScreenPoint(Vector3 point)
		{
			Vector3 local = transform.rotation.inverse * (point - transform.position);
			return new Vector3(Screen.width / 2f + local.x / local.z * PixelsPerUnit, Screen.height / 2f + local.y / local.z * PixelsPerUnit, local.z);
		}
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class TextAsset : Object
	{
		public readonly string text;
		public TextAsset(string text) { this.text = text; }
	}

	public class GUIStyle
	{
		public int fontSize;
		public TextAnchor alignment;
	}

	public class GUISkin : Object
	{
		readonly Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>();

		public GUIStyle GetStyle(string styleName)
		{
			if (!styles.ContainsKey(styleName))
				styles[styleName] = new GUIStyle();
			return styles[styleName];
		}
	}
}
