// Stand-in for the engine's built-in components and assets: plain state, nothing is drawn or heard.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class AnimationState
	{
		public float speed = 1;
		public float time;
		public float length = 1;
	}

	public class Animation : Behaviour
	{
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public string playing;

		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				// An unknown name creates a new state here, whereas Unity returns null.
				if (!states.TryGetValue(name, out s)) states[name] = s = new AnimationState();
				return s;
			}
		}

		public bool Play(string name)
		{
			playing = name;
			return true;
		}
	}

	public class ParticleEmitter : Behaviour
	{
		public bool emit = true;
		public float minEmission, maxEmission;
		public Vector3 localVelocity;
		public int emitted;
		public void Emit(int count) { emitted += count; }
	}

	public class Light : Behaviour { }

	public class Texture : Object { }
	public class Texture2D : Texture { }

	public class Material : Object
	{
		public Color color = Color.white;

		internal Material Clone()
		{
			Material m = (Material)MemberwiseClone();
			m.destroyed = m.isAsset = false;
			return m;
		}
	}

	public class Renderer : Behaviour
	{
		public Material[] materials = new Material[0];

		public Material material
		{
			// This getter returns the shared first material, whereas Unity's renderer.material
			// gives the renderer its own copy.
			get
			{
				if (materials.Length == 0) materials = new[] { new Material() };
				return materials[0];
			}
			set
			{
				if (materials.Length == 0) materials = new Material[1];
				materials[0] = value;
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		public Vector3[] positions = new Vector3[2];
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
	}

	public class GUIText : Behaviour
	{
		public string text = "";
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;

		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.objects)
					if (go.tag == "MainCamera" && go.activeInHierarchy && go.GetComponent<Camera>() != null) return go.GetComponent<Camera>();
				return null;
			}
		}

		/// <summary>Plain projection: one pixel a unit off the screen's centre, along the camera's forward.</summary>
		public Ray ScreenPointToRay(Vector3 point)
		{
			Transform t = transform;
			Vector3 origin = t.position + t.right * (point.x - Screen.width / 2f) + t.up * (point.y - Screen.height / 2f);
			// Every ray here runs along forward, unlike Unity, whose perspective camera spreads
			// its rays through the field of view.
			return new Ray(origin, t.forward);
		}

		/// <summary>The screen point whose ray passes through a world point.</summary>
		internal Vector3 WorldToScreenPoint(Vector3 world)
		{
			Vector3 d = world - transform.position;
			return new Vector3(Screen.width / 2f + Vector3.Dot(d, transform.right), Screen.height / 2f + Vector3.Dot(d, transform.up), Vector3.Dot(d, transform.forward));
		}
	}
}
