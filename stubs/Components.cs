// Stand-in for the Unity engine: cameras, animation, audio, text, materials and UI, with nothing drawn or heard.
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		/// <summary>
		/// Ignores tags: Unity's Camera.main also needs the MainCamera tag, while this stub takes
		/// the first enabled camera.
		/// </summary>
		public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(camera => camera.enabled);
	}

	public class Animator : Behaviour
	{
		public string playedState;

		public void Play(string stateName)
		{
			// Only records the name, where Unity would play the state.
			playedState = stateName;
		}
	}

	public class AudioClip : Object
	{
		public float length { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		double playedAt = -1;

		public bool isPlaying => playedAt >= 0 && clip != null && (loop || Host.time - playedAt < clip.length - 1e-6);

		public void Play()
		{
			playedAt = Host.time;
		}

		public void Stop()
		{
			playedAt = -1;
		}
	}

	public class TextMesh : Component
	{
		public string text;
	}

	public class Material : Object
	{
	}

	public class Renderer : Component
	{
		public Material material;
		public bool enabled = true;
	}

	public class Sprite : Object
	{
	}
}

namespace UnityEngine.UI
{
	public class Image : Behaviour
	{
		public Sprite sprite;
	}

	public class Text : Behaviour
	{
		public string text;
	}

	public class Button : Behaviour
	{
		public Events.UnityEvent onClick = new Events.UnityEvent();
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		event UnityAction calls;

		public void AddListener(UnityAction call)
		{
			calls += call;
		}

		public void Invoke()
		{
			calls?.Invoke();
		}
	}
}
