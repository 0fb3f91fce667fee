// Stand-in for the engine's built-in components (Rigidbody2D, 2D colliders, renderers, Animator,
// Camera, AudioSource): what the game's scripts call, with no drawing and no real sound; what a
// player would hear is printed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode2D
	{
		Force,
		Impulse
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float mass = 1f;

		/// <summary>Changes the velocity by force over mass: all at once for an impulse, over this frame for a force.</summary>
		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
		{
			velocity += force / mass * (mode == ForceMode2D.Impulse ? 1f : Time.deltaTime);
		}
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1f, 1f);
	}

	public class Collision2D
	{
		public readonly GameObject gameObject;

		public Collision2D(GameObject other)
		{
			gameObject = other;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		internal bool mVisible;
	}

	public class SpriteRenderer : Renderer
	{
		public Color color = Color.white;
	}

	/// <summary>Nothing is drawn, so the line's looks go nowhere.</summary>
	public class LineRenderer : Renderer
	{
		public void SetWidth(float start, float end)
		{
		}

		public void SetColors(Color start, Color end)
		{
		}

		public void SetPosition(int index, Vector3 position)
		{
		}
	}

	/// <summary>
	/// A clip event that the scene declares, since clips are assets: the method is sent after time
	/// seconds while every condition holds ("isAttack": set, "!isDie": not set, "state=1": equal),
	/// again every time seconds when it repeats.
	/// </summary>
	public class ClipEvent
	{
		public readonly string method;
		public readonly float time;
		public readonly string[] conditions;
		public object argument;
		public bool repeat;

		public ClipEvent(string method, float time, params string[] conditions)
		{
			this.method = method;
			this.time = time;
			this.conditions = conditions;
		}
	}

	/// <summary>Keeps the parameters it is given and plays the scene's clip events.</summary>
	public class Animator : Behaviour
	{
		public List<ClipEvent> events = new List<ClipEvent>();
		public string clip;
		private Dictionary<string, float> mParameters = new Dictionary<string, float>();
		private Dictionary<ClipEvent, float> mTimes = new Dictionary<ClipEvent, float>();

		public void SetBool(string name, bool value) { mParameters[name] = value ? 1f : 0f; }
		public void SetInteger(string name, int value) { mParameters[name] = value; }
		public void SetFloat(string name, float value) { mParameters[name] = value; }
		public void SetTrigger(string name) { mParameters[name] = 1f; }

		public float GetFloat(string name)
		{
			float value;
			return mParameters.TryGetValue(name, out value) ? value : 0f;
		}

		public void Play(string stateName)
		{
			clip = stateName;
		}

		private bool Holds(string condition)
		{
			if (condition.StartsWith("!")) return GetFloat(condition.Substring(1)) == 0f;
			var parts = condition.Split('=');
			return GetFloat(parts[0]) == (parts.Length > 1 ? float.Parse(parts[1]) : 1f);
		}

		internal void Advance(float deltaTime)
		{
			foreach (var clipEvent in events)
			{
				if (!Array.TrueForAll(clipEvent.conditions, Holds))
				{
					mTimes.Remove(clipEvent);
					continue;
				}
				float time;
				mTimes.TryGetValue(clipEvent, out time);
				if (time < 0f) continue;
				time += deltaTime;
				bool fire = time >= clipEvent.time;
				if (fire) time = clipEvent.repeat ? time - clipEvent.time : -1f;
				mTimes[clipEvent] = time;
				if (fire) gameObject.SendMessage(clipEvent.method, clipEvent.argument);
			}
		}
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		/// <summary>The camera of the first active object tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				foreach (var go in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					var camera = go.GetComponent<Camera>();
					if (camera != null) return camera;
				}
				return null;
			}
		}
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;

		public void Play()
		{
			Console.WriteLine("sound " + clip.name);
		}

		public void PlayOneShot(AudioClip oneShot, float volumeScale)
		{
			Console.WriteLine("sound " + oneShot.name);
		}
	}
}
