// Stand-in for the game engine's object model (UnityEngine.Object, GameObject, Component,
// MonoBehaviour, Transform, ScriptableObject): only what the game's scripts and the example call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool mDestroyed;

		// As in the engine, a destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b)
		{
			if (a is null || a.mDestroyed) return b is null || b.mDestroyed;
			if (b is null || b.mDestroyed) return false;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return other is Object o && this == o;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Host.Clone((GameObject)original, position, rotation);
		}

		public static void Destroy(Object obj)
		{
			Host.Destroy((GameObject)obj);
		}

		public static void DestroyObject(Object obj)
		{
			Destroy(obj);
		}

		public static T FindObjectOfType<T>() where T : Component
		{
			foreach (var go in Host.ActiveObjects())
			{
				var found = go.GetComponent<T>();
				if (found != null) return found;
			}
			return null;
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public readonly Transform transform;
		internal readonly List<Component> mComponents = new List<Component>();
		internal bool mActive = true;

		/// <summary>A scene object: the host's step wakes and updates it.</summary>
		public GameObject(string name) : this(name, true)
		{
		}

		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			transform = new Transform();
			transform.Attach(this);
			if (inScene) Host.mObjects.Add(this);
		}

		public bool activeSelf { get { return mActive; } }

		public void SetActive(bool value)
		{
			mActive = value;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			var component = new T();
			component.Attach(this);
			mComponents.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			return GetComponent(typeof(T)) as T;
		}

		public Component GetComponent(Type type)
		{
			if (type.IsInstanceOfType(transform)) return transform;
			foreach (var component in mComponents)
			{
				if (type.IsInstanceOfType(component)) return component;
			}
			return null;
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null);
		}

		/// <summary>
		/// Calls the method of that name, public or private, on each of the object's scripts; an error
		/// line is printed when none has it.
		/// </summary>
		public void SendMessage(string methodName, object value)
		{
			if (!Host.Dispatch(this, methodName, value))
			{
				Console.WriteLine("error SendMessage " + methodName + " has no receiver on " + name);
			}
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Host.ActiveObjects().FindAll(go => go.tag == tag).ToArray();
		}
	}

	public class Component : Object
	{
		private static int sIds;
		private GameObject mGameObject;
		internal int mId;

		public GameObject gameObject { get { return mGameObject; } }
		public Transform transform { get { return mGameObject.transform; } }
		public string tag { get { return mGameObject.tag; } }

		internal void Attach(GameObject owner)
		{
			mGameObject = owner;
			name = owner.name;
			mId = ++sIds;
		}

		public T GetComponent<T>() where T : Component
		{
			return mGameObject.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return mGameObject.GetComponent(type);
		}

		public void SendMessage(string methodName)
		{
			mGameObject.SendMessage(methodName);
		}

		public void SendMessage(string methodName, object value)
		{
			mGameObject.SendMessage(methodName, value);
		}

		/// <summary>A copy for a clone of the owner, its lists and tables copied, not shared.</summary>
		internal virtual Component CloneFor(GameObject owner)
		{
			var copy = (Component)MemberwiseClone();
			copy.Attach(owner);
			for (var type = GetType(); type != typeof(Component); type = type.BaseType)
			{
				foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					var value = field.GetValue(this);
					if (value is Array array) field.SetValue(copy, array.Clone());
					else if (value is IList || value is IDictionary) field.SetValue(copy, Activator.CreateInstance(value.GetType(), value));
				}
			}
			return copy;
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool mAwoken;
		internal bool mStarted;
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject, new()
		{
			return new T();
		}
	}

	/// <summary>
	/// Position and rotation, with no scale. A child keeps its offset when its parent moves, as in
	/// the engine; a parent's rotation does not carry over to its children.
	/// </summary>
	public class Transform : Component
	{
		private Vector3 mPosition;
		private Transform mParent;
		private readonly List<Transform> mChildren = new List<Transform>();
		public Quaternion rotation = Quaternion.identity;

		public Vector3 position
		{
			get { return mPosition; }
			set
			{
				var delta = value - mPosition;
				mPosition = value;
				foreach (var child in mChildren) child.position += delta;
			}
		}

		public Vector3 localPosition
		{
			get { return mParent == null ? mPosition : mPosition - mParent.mPosition; }
			set { position = mParent == null ? value : mParent.mPosition + value; }
		}

		public Transform parent
		{
			get { return mParent; }
			set
			{
				if (mParent != null) mParent.mChildren.Remove(this);
				mParent = value;
				if (value != null) value.mChildren.Add(this);
			}
		}

		public void Translate(Vector3 translation)
		{
			position += rotation * translation;
		}

		public void Translate(float x, float y, float z)
		{
			Translate(new Vector3(x, y, z));
		}
	}
}
