// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform): a plain scene of objects that the Engine class steps. Not Unity itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Equality is not overridden in this stub, so a destroyed object still compares unequal to
	/// null; in Unity, a destroyed object equals null.
	/// </summary>
	public class Object
	{
		private static int count;
		internal readonly int id = ++count;
		private string objectName;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public override string ToString()
		{
			return name + " (" + GetType().Name + ")";
		}

		/// <summary>Copies a GameObject with its whole hierarchy, as instantiating a prefab does.</summary>
		public static T Instantiate<T>(T original) where T : Object
		{
			// Only a GameObject can be copied: passing a component fails the cast, unlike Unity,
			// which copies the component's object and returns the copy's matching component.
			return (T)(object)Copier.Copy((GameObject)(object)original);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject copy = Instantiate((GameObject)original);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		public static void Destroy(Object obj)
		{
			// Destruction takes effect at once, not at the end of the frame as in Unity;
			// destroying a Transform is ignored here, while Unity reports an error.
			if (obj is GameObject gameObject)
			{
				gameObject.MarkDestroyed();
				gameObject.transform.SetParentKeepLocal(null);
			}
			else if (obj is Component component && !(obj is Transform))
			{
				component.gameObject.components.Remove(component);
			}
		}
	}

	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		internal bool destroyed;

		public string tag = "Untagged";
		public int layer;

		public GameObject(string name)
		{
			this.name = name;
			all.Add(this);
			transform = new Transform();
			Attach(transform);
		}

		public bool activeSelf { get; private set; } = true;

		public Transform transform { get; private set; }

		public GameObject gameObject { get { return this; } }

		public bool activeInHierarchy
		{
			get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			activeSelf = value;
			// Only Awake is sent when an object becomes active; OnEnable and OnDisable are never
			// sent in this stub, unlike Unity.
			Engine.Wake(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			Attach(component);
			Engine.Wake(this);
			return component;
		}

		/// <summary>Calls the named method on each enabled behaviour of the object.</summary>
		public void SendMessage(string methodName)
		{
			Engine.Send(transform, methodName, null);
		}

		internal void Attach(Component component)
		{
			component.gameObject = this;
			components.Add(component);
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (Component component in components)
			{
				if (component is T found)
				{
					return found;
				}
			}
			return null;
		}

		internal void MarkDestroyed()
		{
			destroyed = true;
			all.Remove(this);
			foreach (Transform child in transform)
			{
				child.gameObject.MarkDestroyed();
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform { get { return gameObject.transform; } }

		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public string tag { get { return gameObject.tag; } }

		public T GetComponent<T>() where T : Component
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
		internal bool awoken;
		internal bool started;

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}

	/// <summary>
	/// World position is the parent's world position plus the local one; parent rotation and scale are
	/// not composed into positions. Angles are in degrees, kept in [0, 360).
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		private Transform parentTransform;
		private readonly List<Transform> children = new List<Transform>();
		private Vector3 angles;

		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		public Vector3 localEulerAngles
		{
			get { return angles; }
			set { angles = Wrap(value); }
		}

		public Vector3 eulerAngles
		{
			get { return parentTransform == null ? angles : Wrap(parentTransform.eulerAngles + angles); }
			set { angles = Wrap(parentTransform == null ? value : value - parentTransform.eulerAngles); }
		}

		public Quaternion rotation
		{
			get { return new Quaternion { eulerAngles = eulerAngles }; }
			set { eulerAngles = value.eulerAngles; }
		}

		/// <summary>Setting the parent keeps the world position, as Unity does.</summary>
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 world = position;
				Vector3 worldAngles = eulerAngles;
				SetParentKeepLocal(value);
				position = world;
				eulerAngles = worldAngles;
				Engine.Wake(gameObject);
			}
		}

		internal void SetParentKeepLocal(Transform newParent)
		{
			if (parentTransform != null)
			{
				parentTransform.children.Remove(this);
			}
			parentTransform = newParent;
			if (newParent != null)
			{
				newParent.children.Add(this);
			}
		}

		public IEnumerator GetEnumerator()
		{
			return new List<Transform>(children).GetEnumerator();
		}

		/// <summary>The product of the local scales up the hierarchy.</summary>
		internal Vector2 lossyScale
		{
			get
			{
				Vector2 scale = parentTransform == null ? Vector2.one : parentTransform.lossyScale;
				return new Vector2(scale.x * localScale.x, scale.y * localScale.y);
			}
		}

		private static Vector3 Wrap(Vector3 v)
		{
			return new Vector3(Wrap(v.x), Wrap(v.y), Wrap(v.z));
		}

		private static float Wrap(float angle)
		{
			angle %= 360f;
			return angle < 0f ? angle + 360f : angle;
		}
	}

	/// <summary>
	/// Copies a hierarchy as Unity's serializer does: public fields are copied, lists and arrays become
	/// new copies, references to objects inside the copied hierarchy point at their copies.
	/// </summary>
	internal static class Copier
	{
		public static GameObject Copy(GameObject original)
		{
			Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(original, copies);
			foreach (KeyValuePair<Object, Object> pair in copies)
			{
				if (pair.Key is Component && !(pair.Key is Transform))
				{
					for (Type type = pair.Key.GetType(); type != typeof(Object); type = type.BaseType)
					{
						// Private fields marked SerializeField are not copied and keep the new
						// instance's defaults, unlike Unity's serializer, which copies them.
						foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
						{
							field.SetValue(pair.Value, Map(field.GetValue(pair.Key), copies));
						}
					}
				}
			}
			copy.SetActive(original.activeSelf);
			return copy;
		}

		private static GameObject CopyTree(GameObject original, Dictionary<Object, Object> copies)
		{
			GameObject copy = new GameObject(original.name + "(Clone)");
			copy.SetActive(false);
			copy.tag = original.tag;
			copy.layer = original.layer;
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localEulerAngles = original.transform.localEulerAngles;
			copy.transform.localScale = original.transform.localScale;
			copies[original] = copy;
			copies[original.transform] = copy.transform;
			foreach (Component component in original.components)
			{
				if (!(component is Transform))
				{
					Component componentCopy = (Component)Activator.CreateInstance(component.GetType());
					copy.Attach(componentCopy);
					copies[component] = componentCopy;
				}
			}
			foreach (Transform child in original.transform)
			{
				GameObject childCopy = CopyTree(child.gameObject, copies);
				childCopy.transform.SetParentKeepLocal(copy.transform);
				childCopy.SetActive(child.gameObject.activeSelf);
			}
			return copy;
		}

		private static object Map(object value, Dictionary<Object, Object> copies)
		{
			if (value is Object obj && copies.TryGetValue(obj, out Object copy))
			{
				return copy;
			}
			if (value is Array array)
			{
				Array arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					arrayCopy.SetValue(Map(array.GetValue(i), copies), i);
				}
				return arrayCopy;
			}
			if (value is IList list)
			{
				IList listCopy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
				{
					listCopy.Add(Map(item, copies));
				}
				return listCopy;
			}
			return value;
		}
	}
}
