// Stand-in for the Unity engine: objects, components and behaviours, with Unity's null and Instantiate rules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;

		public string name { get; set; }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object exists)
		{
			return exists != null;
		}

		public override bool Equals(object other)
		{
			return base.Equals(other);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Takes effect at once here, while Unity delays the destruction until after the current
		/// frame's update loop.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (obj is GameObject gameObject)
			{
				gameObject.Kill();
			}
			else if (obj is Component component)
			{
				component.go.components.Remove(component);
				component.destroyed = true;
			}
			else if ((object)obj != null)
			{
				obj.destroyed = true;
			}
		}

		public static void DestroyImmediate(Object obj)
		{
			Destroy(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject gameObject = target as GameObject ?? ((Component)target).go;
			gameObject.kept = true;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			return Host.objects.Where(o => !o.destroyed && o.activeInHierarchy).SelectMany(o => o.components).Where(type.IsInstanceOfType).ToArray();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
		}

		public static Object FindObjectOfType(Type type)
		{
			return FindObjectsOfType(type).FirstOrDefault();
		}

		/// <summary>
		/// Unlike Unity, which copies all serialized fields, only public instance fields of
		/// MonoBehaviours are copied and other components are shallow-cloned; references into the
		/// copied hierarchy are remapped to their copies.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object
		{
			Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
			GameObject copy = Copy(original as GameObject ?? ((Component)(Object)original).go, null, copies);
			foreach (KeyValuePair<Object, Object> pair in copies)
			{
				if (pair.Key is MonoBehaviour)
				{
					foreach (FieldInfo field in pair.Key.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
					{
						object value = field.GetValue(pair.Key);
						field.SetValue(pair.Value, value is Object reference && copies.TryGetValue(reference, out Object copied) ? copied : value);
					}
				}
			}
			if (copy.activeInHierarchy)
			{
				Host.Activate(copy, true);
			}
			return (T)copies[original];
		}

		static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> copies)
		{
			GameObject copy = new GameObject(original.name);
			// Only the active flag, position and scale carry over; Unity copies the whole
			// transform.
			copy.active = original.active;
			copy.transform.SetParent(parent);
			copy.transform.position = original.transform.position;
			copy.transform.localScale = original.transform.localScale;
			copies[original] = copy;
			copies[original.transform] = copy.transform;
			foreach (Component component in original.components.Where(c => !(c is Transform)))
			{
				Component clone = component is MonoBehaviour ? (Component)Activator.CreateInstance(component.GetType()) : (Component)component.MemberwiseClone();
				clone.go = copy;
				if (clone is Behaviour behaviour)
				{
					behaviour.on = ((Behaviour)component).on;
					behaviour.awoken = behaviour.started = false;
				}
				copy.components.Add(clone);
				copies[component] = clone;
			}
			foreach (Transform child in original.transform.children)
			{
				Copy(child.go, copy.transform, copies);
			}
			return copy;
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool kept;

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			transform = new Transform();
			transform.go = this;
			this.components.Add(transform);
			Host.objects.Add(this);
			foreach (Type type in components)
			{
				AddComponent(type);
			}
		}

		public Transform transform { get; }

		public GameObject gameObject => this;

		public bool activeSelf => active;

		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.go.activeInHierarchy);

		public Component AddComponent(Type componentType)
		{
			Component component = (Component)Activator.CreateInstance(componentType, true);
			component.go = this;
			components.Add(component);
			if (activeInHierarchy && component is Behaviour behaviour)
			{
				Host.Enable(behaviour);
			}
			return component;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public void SetActive(bool value)
		{
			bool wasActive = activeInHierarchy;
			active = value;
			if (activeInHierarchy != wasActive)
			{
				Host.Activate(this, value);
			}
		}

		internal void Kill()
		{
			destroyed = true;
			Host.objects.Remove(this);
			transform.SetParent(null);
			foreach (Component component in components)
			{
				component.destroyed = true;
			}
			foreach (Transform child in transform.children.ToArray())
			{
				child.go.Kill();
			}
		}
	}

	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject => go;

		public Transform transform => go.transform;

		public T GetComponent<T>()
		{
			return go.GetComponent<T>();
		}
	}

	public class Transform : Component
	{
		internal List<Transform> children = new List<Transform>();

		public Vector3 position { get; set; }

		public Vector3 localScale { get; set; } = Vector3.one;

		public Transform parent { get; private set; }

		public void SetParent(Transform parent)
		{
			this.parent?.children.Remove(this);
			this.parent = parent;
			parent?.children.Add(this);
		}
	}

	public class Behaviour : Component
	{
		internal bool on = true;
		internal bool awoken;
		internal bool started;

		public bool enabled
		{
			get
			{
				return on;
			}
			set
			{
				if (on == value)
				{
					return;
				}
				on = value;
				if (awoken && go.activeInHierarchy)
				{
					Host.Send(this, value ? "OnEnable" : "OnDisable");
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine { owner = this, routine = routine };
			if (coroutine.Advance())
			{
				Host.coroutines.Add(coroutine);
			}
			return coroutine;
		}

		public void Invoke(string methodName, float time)
		{
			Host.coroutines.Add(new Coroutine { owner = this, method = methodName, due = Host.time + time, frame = Host.frame + 1 });
		}
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string method;
		internal double due;
		internal int frame;

		internal bool Advance()
		{
			if (!routine.MoveNext())
			{
				return false;
			}
			// Any yield other than WaitForSeconds resumes next frame here, where Unity would wait
			// for a yielded nested coroutine to finish.
			due = Host.time + (routine.Current is WaitForSeconds wait ? wait.seconds : 0);
			frame = Host.frame + 1;
			return true;
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header)
		{
		}
	}
}
