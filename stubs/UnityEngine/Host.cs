// Stand-in for the engine's player loop: the frame step that the host program (example/ or a test)
// drives, with the lifecycle calls, messages, 2D contacts, visibility and destruction that the
// engine would do for the scene that the host has built.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		internal static readonly List<GameObject> mObjects = new List<GameObject>();
		private static readonly List<GameObject> mPendingDestroy = new List<GameObject>();
		private static HashSet<(Collider2D, Collider2D)> mContacts = new HashSet<(Collider2D, Collider2D)>();
		private static readonly Dictionary<(Type, string), MethodInfo[]> mMethods = new Dictionary<(Type, string), MethodInfo[]>();

		/// <summary>Empties the scene, so a host can build a new one.</summary>
		public static void Clear()
		{
			mObjects.Clear();
			mPendingDestroy.Clear();
			mContacts.Clear();
			Social.Active = null;
		}

		/// <summary>A template outside the scene, as a prefab is: only its clones take part.</summary>
		public static GameObject Prefab(string name)
		{
			return new GameObject(name, false);
		}

		public static GameObject Find(string name)
		{
			return mObjects.Find(go => go.name == name);
		}

		/// <summary>
		/// One frame: Awake for new scene objects, Start before a script's first step, the physics step
		/// and its contacts, Update, the animators' clip events, visibility, then destruction.
		/// </summary>
		public static void Step(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			foreach (var script in Scripts())
			{
				if (!script.mAwoken) Awake(script);
			}
			foreach (var script in Scripts())
			{
				if (script.enabled && !script.mStarted)
				{
					script.mStarted = true;
					Call(script, "Start", null);
				}
			}
			Physics(deltaTime);
			foreach (var script in Scripts())
			{
				if (script.enabled && script.mStarted) Call(script, "Update", null);
			}
			foreach (var animator in Components<Animator>())
			{
				if (animator.enabled) animator.Advance(deltaTime);
			}
			Visibility();
			while (mPendingDestroy.Count > 0)
			{
				var go = mPendingDestroy[0];
				mPendingDestroy.RemoveAt(0);
				foreach (var component in go.mComponents)
				{
					if (component is MonoBehaviour script && script.mAwoken) Call(script, "OnDestroy", null);
					component.mDestroyed = true;
				}
				go.transform.parent = null;
				go.transform.mDestroyed = true;
				go.mDestroyed = true;
				mObjects.Remove(go);
			}
		}

		public static List<GameObject> ActiveObjects()
		{
			return mObjects.FindAll(go => go.mActive && !go.mDestroyed);
		}

		private static List<T> Components<T>() where T : Component
		{
			var found = new List<T>();
			foreach (var go in ActiveObjects())
			{
				foreach (var component in go.mComponents)
				{
					if (component is T typed) found.Add(typed);
				}
			}
			return found;
		}

		private static List<MonoBehaviour> Scripts()
		{
			return Components<MonoBehaviour>();
		}

		private static void Awake(MonoBehaviour script)
		{
			script.mAwoken = true;
			Call(script, "Awake", null);
		}

		internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation)
		{
			var go = new GameObject(original.name + "(Clone)") { tag = original.tag, mActive = original.mActive };
			go.transform.position = position;
			go.transform.rotation = rotation;
			foreach (var component in original.mComponents)
			{
				go.mComponents.Add(component.CloneFor(go));
			}
			if (go.mActive)
			{
				foreach (var component in go.mComponents.ToArray())
				{
					if (component is MonoBehaviour script) Awake(script);
				}
			}
			return go;
		}

		internal static void Destroy(GameObject go)
		{
			if (!go.mDestroyed && !mPendingDestroy.Contains(go)) mPendingDestroy.Add(go);
		}

		/// <summary>Calls the method on each script of the object; tells whether any had it.</summary>
		internal static bool Dispatch(GameObject go, string methodName, object value)
		{
			bool found = false;
			foreach (var component in go.mComponents.ToArray())
			{
				if (component is MonoBehaviour script) found |= Call(script, methodName, value);
			}
			return found;
		}

		/// <summary>An exception thrown in a script is printed, and the step goes on.</summary>
		private static bool Call(MonoBehaviour script, string methodName, object value)
		{
			var method = Method(script.GetType(), methodName, value != null);
			if (method == null) return false;
			try
			{
				method.Invoke(script, method.GetParameters().Length == 0 ? null : new[] { value });
			}
			catch (TargetInvocationException e)
			{
				Console.WriteLine("error " + script.GetType().Name + "." + methodName + ": " + e.InnerException);
			}
			return true;
		}

		private static MethodInfo Method(Type type, string methodName, bool withValue)
		{
			if (!mMethods.TryGetValue((type, methodName), out var methods))
			{
				var list = new List<MethodInfo>();
				for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					foreach (var method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (method.Name == methodName && method.GetParameters().Length <= 1) list.Add(method);
					}
				}
				methods = list.ToArray();
				mMethods[(type, methodName)] = methods;
			}
			foreach (var method in methods)
			{
				if ((method.GetParameters().Length == 1) == withValue) return method;
			}
			return methods.Length > 0 ? methods[0] : null;
		}

		/// <summary>
		/// Moves each body by its velocity; a solid mover stops at a solid collider that has no body.
		/// Pairs that touch on this step and did not on the last get OnTriggerEnter2D, when either is a
		/// trigger, else OnCollisionEnter2D.
		/// </summary>
		private static void Physics(float deltaTime)
		{
			var colliders = Components<Collider2D>().FindAll(c => c.enabled);
			var touching = new HashSet<(Collider2D, Collider2D)>();
			foreach (var body in Components<Rigidbody2D>())
			{
				var from = body.transform.position;
				var to = from + (Vector3)(body.velocity * deltaTime);
				bool blocked = false;
				foreach (var own in colliders)
				{
					if (own.gameObject != body.gameObject || own.isTrigger) continue;
					foreach (var other in colliders)
					{
						if (other.isTrigger || other.GetComponent<Rigidbody2D>() != null) continue;
						if (Overlap(own, to, other, other.transform.position) && !Overlap(own, from, other, other.transform.position))
						{
							blocked = true;
							touching.Add(Pair(own, other));
						}
					}
				}
				body.transform.position = blocked ? from : to;
			}
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					var a = colliders[i];
					var b = colliders[j];
					if (a.gameObject == b.gameObject) continue;
					if (a.GetComponent<Rigidbody2D>() == null && b.GetComponent<Rigidbody2D>() == null) continue;
					if (Overlap(a, a.transform.position, b, b.transform.position)) touching.Add(Pair(a, b));
				}
			}
			foreach (var (a, b) in touching)
			{
				if (mContacts.Contains((a, b))) continue;
				if (a.isTrigger || b.isTrigger)
				{
					Contact(a, "OnTriggerEnter2D", b);
					Contact(b, "OnTriggerEnter2D", a);
				}
				else
				{
					Contact(a, "OnCollisionEnter2D", new Collision2D(b.gameObject));
					Contact(b, "OnCollisionEnter2D", new Collision2D(a.gameObject));
				}
			}
			mContacts = touching;
		}

		private static void Contact(Collider2D own, string methodName, object other)
		{
			var go = own.gameObject;
			if (go.mDestroyed || mPendingDestroy.Contains(go) || !go.mActive) return;
			var otherObject = other is Collider2D c ? c.gameObject : ((Collision2D)other).gameObject;
			if (mPendingDestroy.Contains(otherObject)) return;
			Dispatch(go, methodName, other);
		}

		private static (Collider2D, Collider2D) Pair(Collider2D a, Collider2D b)
		{
			return a.mId < b.mId ? (a, b) : (b, a);
		}

		private static bool Overlap(Collider2D a, Vector3 aPos, Collider2D b, Vector3 bPos)
		{
			if (a is BoxCollider2D && b is CircleCollider2D) return Overlap(b, bPos, a, aPos);
			if (a is CircleCollider2D circle)
			{
				if (b is CircleCollider2D other)
				{
					return Vector2.Distance(aPos, bPos) < circle.radius + other.radius;
				}
				var box = (BoxCollider2D)b;
				var nearest = new Vector2(
					Mathf.Clamp(aPos.x, bPos.x - box.size.x / 2, bPos.x + box.size.x / 2),
					Mathf.Clamp(aPos.y, bPos.y - box.size.y / 2, bPos.y + box.size.y / 2));
				return Vector2.Distance(aPos, nearest) < circle.radius;
			}
			var boxA = (BoxCollider2D)a;
			var boxB = (BoxCollider2D)b;
			return Mathf.Abs(aPos.x - bPos.x) < (boxA.size.x + boxB.size.x) / 2
				&& Mathf.Abs(aPos.y - bPos.y) < (boxA.size.y + boxB.size.y) / 2;
		}

		/// <summary>OnBecameInvisible when an object's renderer leaves the main camera's view.</summary>
		private static void Visibility()
		{
			var camera = Camera.main;
			if (camera == null) return;
			var center = camera.transform.position;
			float halfHeight = camera.orthographicSize;
			float halfWidth = halfHeight * Screen.width / Screen.height;
			foreach (var renderer in Components<Renderer>())
			{
				var pos = renderer.transform.position;
				bool visible = renderer.enabled
					&& Mathf.Abs(pos.x - center.x) <= halfWidth && Mathf.Abs(pos.y - center.y) <= halfHeight;
				if (renderer.mVisible && !visible) Dispatch(renderer.gameObject, "OnBecameInvisible", null);
				renderer.mVisible = visible;
			}
		}
	}
}
