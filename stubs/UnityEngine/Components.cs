// Stand-in for the Unity engine's renderers, text, colliders, audio and assets (Unity is a host
// program that is not rebuilt here): they hold what the scripts set, and `show` prints it.
namespace UnityEngine
{
	public class Sprite : Object
	{
		public Sprite(string name) { this.name = name; }
	}

	public class TextAsset : Object
	{
		public string text { get; }
		public TextAsset(string text, string name = "") { this.text = text; this.name = name; }
	}

	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = new Color(1, 1, 1, 1);
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = new Color(1, 1, 1, 1);
		public int fontSize;
	}

	public class BoxCollider2D : Behaviour { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool mute;
		public bool isPlaying { get; private set; }
		string lastShot;

		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip shot) { lastShot = shot.name; }

		internal string Describe() =>
			(isPlaying ? "plays " + clip.name + " at " + volume.ToString("0.##") : "silent")
			+ (mute ? " (muted)" : "") + (lastShot != null ? ", last sound " + lastShot : "");
	}
}
