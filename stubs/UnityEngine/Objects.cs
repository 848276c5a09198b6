// Plain stand-in for the Unity engine (not Unity's code): game objects, components, transforms,
// Instantiate, and the plain assets and renderers the scripts touch.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Unlike UnityEngine.Object, this does not overload == or !=, so comparisons are by reference
	/// only.
	/// </summary>
	public class Object
	{
		/// <summary>
		/// Clones the object with its children and every component. Fields that point inside the
		/// original point at the clones; Awake runs on the clone if it is active.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object
		{
			GameObject source = original as GameObject ?? ((Component)(object)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject clone = Clone(source, map);
			clone.name += "(Clone)";
			clone.transform.localPosition = source.transform.position;
			foreach (KeyValuePair<object, object> pair in map)
			{
				if (pair.Key is Component && !(pair.Key is Transform))
				{
					for (Type t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
					{
						// Every instance field is copied, private and unserialized ones too;
						// Unity's Instantiate copies only serialized fields.
						foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						{
							object value = f.GetValue(pair.Key);
							f.SetValue(pair.Value, value != null && map.ContainsKey(value) ? map[value] : value);
						}
					}
				}
			}
			Engine.Awake(clone);
			return (T)map[original];
		}

		static GameObject Clone(GameObject source, Dictionary<object, object> map)
		{
			GameObject clone = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
			clone.tag = source.tag;
			clone.active = source.active;
			map[source] = clone;
			map[source.transform] = clone.transform;
			clone.transform.localPosition = source.transform.localPosition;
			foreach (Component c in source.components.Where(c => !(c is Transform)))
			{
				map[c] = clone.Attach((Component)Activator.CreateInstance(c.GetType()));
			}
			foreach (Transform child in source.transform.children)
			{
				Clone(child.gameObject, map).transform.SetParent(clone.transform, false);
			}
			return clone;
		}
	}

	public class GameObject : Object
	{
		public string name;
		public string tag = "Untagged";
		internal bool active = true;
		internal readonly List<Component> components = new List<Component>();
		public Transform transform;

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			transform = (Transform)Attach(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
			Engine.Objects.Add(this);
			foreach (Type t in components.Where(t => t != typeof(RectTransform)))
			{
				AddComponent(t);
			}
		}

		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		/// <summary>
		/// No OnEnable or OnDisable is sent here, unlike Unity's SetActive.
		/// </summary>
		public void SetActive(bool value)
		{
			active = value;
			if (value && !Engine.building)
				Engine.Awake(this);
			else
				Engine.StopInactiveRoutines();
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			Component c = Attach((Component)Activator.CreateInstance(type));
			if (!Engine.building)
				Engine.Awake(this);
			return c;
		}

		internal Component Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
			return c;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		internal bool awoken, started;

		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		/// <summary>Runs the routine to its first yield; the loop goes on with it each frame.</summary>
		public void StartCoroutine(IEnumerator routine)
		{
			Engine.Routine r = new Engine.Routine { owner = this, it = routine };
			Engine.routines.Add(r);
			r.Next();
		}
	}

	/// <summary>Position only: the world position is the parent's position plus localPosition.</summary>
	public class Transform : Component
	{
		public Vector3 localPosition;
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Transform parent { get { return parentTransform; } }

		public Vector3 position
		{
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}

		public void SetParent(Transform p, bool worldPositionStays = true)
		{
			Vector3 world = position;
			if (parentTransform != null)
				parentTransform.children.Remove(this);
			parentTransform = p;
			if (p != null)
				p.children.Add(this);
			if (worldPositionStays)
				position = world;
		}

		/// <summary>A direct child by name, or null.</summary>
		public Transform FindChild(string name)
		{
			// A name containing "/" is matched whole here, unlike Unity, which reads it as a path
			// to a deeper child.
			return children.FirstOrDefault(c => c.gameObject.name == name);
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;
		public Vector2 anchoredPosition;
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute
	{
	}

	public class Sprite : Object
	{
	}

	public class TextAsset : Object
	{
		public TextAsset(string text)
		{
			this.text = text;
		}

		public string text { get; private set; }
	}

	public class Material : Object
	{
		public Color color = new Color(1, 1, 1, 1);
	}

	public class MeshRenderer : Component
	{
		public bool enabled = true;
		Material own;

		/// <summary>The renderer's own material, made on first use.</summary>
		public Material material
		{
			get { return own ?? (own = new Material()); }
			set { own = value; }
		}

		public Material[] materials { get { return new[] { material }; } }
	}

	public class LineRenderer : Component
	{
		readonly Vector3[] positions = new Vector3[2];

		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
		public Vector3 GetPosition(int index) { return positions[index]; }
	}

	public class TextMesh : Component
	{
		public string text = "";
	}
}
