// Stand-in for the Unity engine, written for this project: camera, animator, sound, sprites and
// the UI components. No renderer and no audio device: each keeps its state only.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float aspect = 16f / 9f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;

		/// <summary>The first active camera on an object tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				GameObject o = GameObject.FindGameObjectWithTag("MainCamera");
				return o != null ? o.GetComponent<Camera>() : null;
			}
		}
	}

	public struct AnimatorStateInfo
	{
		readonly string state;
		internal AnimatorStateInfo(string state) { this.state = state; }
		public bool IsName(string name) { return state == name; }
	}

	/// <summary>States switch at once. In place of the controller asset, the host may give a state a
	/// follow-up state that it moves to after a time.</summary>
	public class Animator : Behaviour
	{
		string state = "";
		double enteredAt;
		Dictionary<string, bool> bools = new Dictionary<string, bool>();
		Dictionary<string, KeyValuePair<string, float>> followUps = new Dictionary<string, KeyValuePair<string, float>>();

		public void Play(string stateName) { state = stateName; enteredAt = Time.now; }
		public void Play(string stateName, int layer) { Play(stateName); }
		public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(CurrentState); }

		public bool GetBool(string name) { return bools.TryGetValue(name, out bool value) && value; }
		public void SetBool(string name, bool value) { bools[name] = value; }

		/// <summary>Host only: after seconds of game time in state, the animator moves to next.</summary>
		public void SetFollowUp(string stateName, string next, float seconds) { followUps[stateName] = new KeyValuePair<string, float>(next, seconds); }

		public string CurrentState
		{
			get
			{
				while (followUps.TryGetValue(state, out KeyValuePair<string, float> f) && Time.now + 1e-9 >= enteredAt + f.Value)
				{
					enteredAt += f.Value;
					state = f.Key;
				}
				return state;
			}
		}

		public IEnumerable<KeyValuePair<string, bool>> Bools { get { return bools; } }
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		float volumeValue = 1f;
		public AudioClip clip;
		public float pitch = 1f;
		public bool loop;
		public bool isPlaying { get; private set; }
		public float volume { get { return volumeValue; } set { volumeValue = Mathf.Clamp01(value); } }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
	}

	public static class Resources
	{
		/// <summary>A blank AudioClip named by the path.</summary>
		public static Object Load(string path) { return new AudioClip { name = path }; }
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public enum TextureFormat { RGB24, RGBA32, ARGB32 }

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

		/// <summary>There is no renderer: the picture stays blank.</summary>
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
	}

	public class Sprite : Object
	{
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite(); }
	}

	public class CanvasGroup : Component
	{
		public bool interactable = true;
		public bool blocksRaycasts = true;
	}
}

namespace UnityEngine.Serialization
{
	[System.AttributeUsage(System.AttributeTargets.Field)]
	public class FormerlySerializedAs : System.Attribute
	{
		public FormerlySerializedAs(string oldName) { }
	}
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Selectable : Behaviour
	{
		public bool interactable = true;
		public Image image { get { return GetComponent<Image>(); } }
	}

	public class Button : Selectable { }

	public class Toggle : Selectable
	{
		public bool isOn;
	}

	public class InputField : Selectable
	{
		public string text = "";
		public Graphic placeholder;
	}
}
