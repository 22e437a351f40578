// Stand-in for the Unity engine (not Unity's code): the built-in components and assets the scripts
// use. They keep state only: nothing is simulated or drawn. Physics queries test the enabled
// colliders' world bounds; collision messages are delivered by the host.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	// ---- physics ---------------------------------------------------------------------------------

	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
	public enum RigidbodyType2D { Dynamic, Kinematic, Static }

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
		FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
	}

	/// <summary>Stored state; forces change the velocity, nothing moves the body.</summary>
	[StandInState]
	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public RigidbodyConstraints constraints { get; set; }
		/// <summary>
		/// Forces change the velocity at once and ignore constraints and drag, unlike Unity, which
		/// applies them in its physics step and honours frozen axes and drag.
		/// </summary>
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (isKinematic) return;
			if (mode == ForceMode.Impulse) velocity += force / mass;
			else if (mode == ForceMode.VelocityChange) velocity += force;
			else if (mode == ForceMode.Acceleration) velocity += force * Time.fixedDeltaTime;
			else velocity += force / mass * Time.fixedDeltaTime;
		}
		/// <summary>
		/// Torque is added without the body's inertia, unlike Unity, where Force and Impulse torque
		/// are divided by the inertia tensor.
		/// </summary>
		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
		{
			if (isKinematic) return;
			angularVelocity += mode == ForceMode.Impulse || mode == ForceMode.VelocityChange ? torque : torque * Time.fixedDeltaTime;
		}
		public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) { AddForce(transform.TransformDirection(force), mode); }
		public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { AddTorque(transform.TransformDirection(torque), mode); }
		/// <summary>Pushes the body away from the centre, weaker with distance, none beyond the radius.</summary>
		public void AddExplosionForce(float force, Vector3 position, float radius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
		{
			Vector3 d = transform.position - position;
			float dist = d.magnitude;
			if (dist > radius) return;
			Vector3 dir = (dist > 0f ? d / dist : Vector3.up) + Vector3.up * upwardsModifier;
			AddForce(dir.normalized * force * (radius > 0f ? 1f - dist / radius : 1f), mode);
		}
	}

	[StandInState]
	public class Rigidbody2D : Component
	{
		public Vector2 velocity { get; set; }
		public float angularVelocity { get; set; }
		public bool simulated { get; set; } = true;
		public bool isKinematic { get { return bodyType == RigidbodyType2D.Kinematic; } set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; } }
		public RigidbodyType2D bodyType { get; set; }
		public float mass { get; set; } = 1f;
		/// <summary>
		/// This changes the velocity even for kinematic or non-simulated bodies, whereas Unity's 2D
		/// physics leaves kinematic bodies unmoved by forces.
		/// </summary>
		public void AddForce(Vector2 force) { velocity += force / mass * Time.fixedDeltaTime; }
	}

	[StandInState]
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
		/// <summary>World bounds of the local shape.</summary>
		public Bounds bounds
		{
			get {
				Bounds local = LocalBounds();
				Vector3 c = local.center, e = local.extents;
				var b = new Bounds(transform.TransformPoint(c), Vector3.zero);
				for (int i = 0; i < 8; i++)
					b.Encapsulate(transform.TransformPoint(c + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
				return b;
			}
		}
		internal virtual Bounds LocalBounds() { return new Bounds(Vector3.zero, Vector3.one); }
		public Vector3 ClosestPoint(Vector3 p) { return bounds.ClosestPoint(p); }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		internal override Bounds LocalBounds() { return new Bounds(center, size); }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		/// <summary>
		/// The sphere is kept as its bounding cube, so raycasts and overlaps treat it as a box,
		/// unlike Unity, which tests the true sphere.
		/// </summary>
		internal override Bounds LocalBounds() { return new Bounds(center, Vector3.one * radius * 2f); }
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }
		internal override Bounds LocalBounds() { return sharedMesh != null ? sharedMesh.bounds : base.LocalBounds(); }
	}

	[StandInState]
	public class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }
	}
	public class BoxCollider2D : Collider2D { public Vector2 size { get; set; } = Vector2.one; }
	public class CircleCollider2D : Collider2D { public float radius { get; set; } = 0.5f; }
	public class EdgeCollider2D : Collider2D { public Vector2[] points { get; set; } = new Vector2[0]; }
	public class CompositeCollider2D : Collider2D { }

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
	}

	public struct ContactPoint
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public Collider otherCollider { get; set; }
	}

	/// <summary>Built by the host to deliver OnCollisionEnter.</summary>
	public class Collision
	{
		public Collision(Collider collider, params ContactPoint[] contacts)
		{
			this.collider = collider;
			// With no contacts given, a single contact is made at the collider's position with a
			// zero normal, whereas Unity reports the real points of touch.
			this.contacts = contacts.Length > 0 ? contacts : new[] { new ContactPoint { point = collider.transform.position, otherCollider = collider } };
		}
		public Collider collider { get; }
		public ContactPoint[] contacts { get; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
		public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
	}

	/// <summary>Built by the host to deliver OnCollisionEnter2D.</summary>
	public class Collision2D
	{
		public Collision2D(Collider2D collider) { this.collider = collider; }
		public Collider2D collider { get; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;
		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

		static IEnumerable<Collider> Colliders(int layerMask)
		{
			return Host.LiveObjects().Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0)
				.SelectMany(g => g.GetComponents<Collider>()).Where(c => c.enabled);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = default(RaycastHit);
			bool found = false;
			foreach (Collider c in Colliders(layerMask)) {
				// Rays test only each collider's world bounding box, and the hit normal is the
				// reversed ray direction, unlike Unity, which tests exact shapes and returns the
				// surface normal.
				if (c.bounds.IntersectRay(ray, out float d) && d <= maxDistance && (!found || d < hitInfo.distance)) {
					found = true;
					hitInfo = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d), normal = -ray.direction };
				}
			}
			return found;
		}
		public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(ray, out RaycastHit hit, maxDistance, layerMask);
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(new Ray(origin, direction), out RaycastHit hit, maxDistance, layerMask);
		}
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1)
		{
			// Like Raycast, this tests bounding boxes rather than exact shapes.
			return Colliders(layerMask).Where(c => (c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();
		}
	}

	// ---- rendering -------------------------------------------------------------------------------

	public class Shader : Object
	{
		/// <summary>
		/// Find always returns a new shader, even for an unknown name, whereas Unity returns null.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public enum TextureWrapMode { Repeat, Clamp }
	public enum FilterMode { Point, Bilinear, Trilinear }

	/// <summary>Keeps its pixels.</summary>
	public class Texture2D : Texture
	{
		Color[] m_Pixels;
		public FilterMode filterMode { get; set; }
		public TextureWrapMode wrapMode { get; set; }
		public Texture2D(int width, int height) { this.width = width; this.height = height; m_Pixels = new Color[width * height]; }
		public bool Resize(int width, int height) { this.width = width; this.height = height; m_Pixels = new Color[width * height]; return true; }
		public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) m_Pixels[y * width + x] = color; }
		public void Apply() { }
		internal override Object CloneAsset() { var t = (Texture2D)base.CloneAsset(); t.m_Pixels = (Color[])m_Pixels.Clone(); return t; }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; set; }
		/// <summary>
		/// The rect and pivot are dropped here, while Unity's sprite keeps them.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture }; }
	}

	[Serializable]
	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	/// <summary>Keeps its colours, floats and texture by property name; "color" is "_Color".</summary>
	public class Material : Object
	{
		Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
		Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		public Shader shader { get; set; }
		public Texture mainTexture { get; set; }
		public Vector2 mainTextureOffset { get; set; }

		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { CopyPropertiesFromMaterial(source); shader = source.shader; name = source.name; }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Color GetColor(string name) { return m_Colors.TryGetValue(name, out Color c) ? c : Color.white; }
		public void SetColor(string name, Color value) { m_Colors[name] = value; }
		public float GetFloat(string name) { return m_Floats.TryGetValue(name, out float f) ? f : 0f; }
		public void SetFloat(string name, float value) { m_Floats[name] = value; }
		/// <summary>
		/// HasProperty here is true for _Color and _MainTex on any shader, and for any name once it
		/// has been set, while Unity answers from the shader's own properties.
		/// </summary>
		public bool HasProperty(string name) { return m_Colors.ContainsKey(name) || m_Floats.ContainsKey(name) || name == "_Color" || name == "_MainTex"; }
		public void CopyPropertiesFromMaterial(Material mat)
		{
			m_Colors = new Dictionary<string, Color>(mat.m_Colors);
			m_Floats = new Dictionary<string, float>(mat.m_Floats);
			mainTexture = mat.mainTexture;
		}
		internal override Object CloneAsset() { return new Material(this); }
	}

	/// <summary>Keeps its vertices, triangles and colours; bounds follow the vertices.</summary>
	public class Mesh : Object
	{
		Vector3[] m_Vertices = new Vector3[0];
		public int[] triangles { get; set; } = new int[0];
		public Color[] colors { get; set; } = new Color[0];
		public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = (Vector3[])value.Clone(); RecalculateBounds(); } }
		public Bounds bounds { get; set; }
		public void Clear() { m_Vertices = new Vector3[0]; triangles = new int[0]; colors = new Color[0]; bounds = default(Bounds); }
		public void RecalculateNormals() { }
		public void RecalculateBounds()
		{
			if (m_Vertices.Length == 0) { bounds = default(Bounds); return; }
			var b = new Bounds(m_Vertices[0], Vector3.zero);
			foreach (Vector3 v in m_Vertices) b.Encapsulate(v);
			bounds = b;
		}
		internal override Object CloneAsset()
		{
			var m = new Mesh { name = name, vertices = m_Vertices, triangles = (int[])triangles.Clone(), colors = (Color[])colors.Clone() };
			return m;
		}
	}

	/// <summary>mesh is this filter's own copy of the shared mesh, made on first use.</summary>
	[StandInState]
	public class MeshFilter : Component
	{
		Mesh m_Mesh;
		[NonSerialized] bool m_Owned;
		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; m_Owned = false; } }
		public Mesh mesh
		{
			get {
				if (m_Mesh == null) { m_Mesh = new Mesh(); m_Owned = true; }
				else if (!m_Owned) { m_Mesh = (Mesh)m_Mesh.CloneAsset(); m_Owned = true; }
				return m_Mesh;
			}
			set { m_Mesh = value; m_Owned = true; }
		}
	}

	/// <summary>material is this renderer's own copy of the shared material, made on first use.</summary>
	[StandInState]
	public class Renderer : Component
	{
		Material[] m_Materials = new Material[0];
		[NonSerialized] bool m_Owned;
		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }
		/// <summary>
		/// Renderer bounds here are a box at the position sized by the lossy scale, unlike Unity,
		/// which fits them to the drawn mesh or sprite.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { m_Materials = new[] { value }; m_Owned = false; }
		}
		public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = (Material[])value.Clone(); m_Owned = false; } }
		public Material material
		{
			get { Own(); return sharedMaterial; }
			set { m_Materials = new[] { value }; m_Owned = true; }
		}
		public Material[] materials
		{
			get { Own(); return (Material[])m_Materials.Clone(); }
			set { m_Materials = (Material[])value.Clone(); m_Owned = true; }
		}
		void Own()
		{
			if (m_Owned) return;
			if (m_Materials.Length == 0) m_Materials = new[] { new Material((Shader)null) };
			else m_Materials = m_Materials.Select(m => m == null ? null : new Material(m)).ToArray();
			m_Owned = true;
		}
	}

	public class MeshRenderer : Renderer { }
	public class LineRenderer : Renderer
	{
		Vector3[] m_Positions = new Vector3[0];
		public int positionCount { get { return m_Positions.Length; } set { Array.Resize(ref m_Positions, value); } }
		public Color startColor { get; set; }
		public Color endColor { get; set; }
		public void SetPosition(int index, Vector3 p) { m_Positions[index] = p; }
	}

	/// <summary>Keeps its blend shape weights.</summary>
	public class SkinnedMeshRenderer : Renderer
	{
		Dictionary<int, float> m_Weights = new Dictionary<int, float>();
		public Mesh sharedMesh { get; set; }
		public void SetBlendShapeWeight(int index, float value) { m_Weights[index] = value; }
		public float GetBlendShapeWeight(int index) { return m_Weights.TryGetValue(index, out float w) ? w : 0f; }
	}

	public enum SpriteDrawMode { Simple, Sliced, Tiled }

	public class SpriteRenderer : Renderer
	{
		public SpriteDrawMode drawMode { get; set; }
		public Vector2 size { get; set; } = Vector2.one;
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public class ParticleSystemRenderer : Renderer { }

	/// <summary>Keeps whether it plays and its main settings; emits nothing.</summary>
	[StandInState]
	public class ParticleSystem : Component
	{
		bool m_Playing, m_Paused;
		MainModule.Data m_Main = new MainModule.Data();
		EmissionModule.Data m_Emission = new EmissionModule.Data();
		public bool isPlaying { get { return m_Playing && !m_Paused; } }
		public float time { get; set; }
		public float duration { get { return m_Main.duration; } }
		public MainModule main { get { return new MainModule(m_Main); } }
		public EmissionModule emission { get { return new EmissionModule(m_Emission); } }
		public void Play() { Play(true); }
		public void Play(bool withChildren) { m_Playing = true; m_Paused = false; if (withChildren) Children(p => p.Play(false)); }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { m_Playing = false; m_Paused = false; time = 0f; if (withChildren) Children(p => p.Stop(false)); }
		public void Pause() { Pause(true); }
		public void Pause(bool withChildren) { m_Paused = true; if (withChildren) Children(p => p.Pause(false)); }
		public void Clear() { Clear(true); }
		public void Clear(bool withChildren) { }
		public void Simulate(float t, bool withChildren = true, bool restart = true)
		{
			time = restart ? t : time + t;
			m_Paused = true;
			if (withChildren) Children(p => p.Simulate(t, false, restart));
		}
		void Children(Action<ParticleSystem> a)
		{
			foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) if (p != this) a(p);
		}

		public struct MinMaxGradient
		{
			public Color color;
			public MinMaxGradient(Color color) { this.color = color; }
			public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
		}

		public struct MinMaxCurve
		{
			public float constant;
			public MinMaxCurve(float constant) { this.constant = constant; }
			public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
		}

		public struct MainModule
		{
			[Serializable] internal class Data { public MinMaxGradient startColor = new MinMaxGradient(Color.white); public MinMaxCurve startSize = 1f, startSpeed = 5f; public bool loop = true; public float duration = 5f; }
			readonly Data m_Data;
			internal MainModule(Data data) { m_Data = data; }
			public MinMaxGradient startColor { get { return m_Data.startColor; } set { m_Data.startColor = value; } }
			public MinMaxCurve startSize { get { return m_Data.startSize; } set { m_Data.startSize = value; } }
			public float startSizeMultiplier { get { return m_Data.startSize.constant; } set { m_Data.startSize = value; } }
			public MinMaxCurve startSpeed { get { return m_Data.startSpeed; } set { m_Data.startSpeed = value; } }
			public bool loop { get { return m_Data.loop; } set { m_Data.loop = value; } }
			public float duration { get { return m_Data.duration; } }
		}

		public struct EmissionModule
		{
			[Serializable] internal class Data { public bool enabled = true; }
			readonly Data m_Data;
			internal EmissionModule(Data data) { m_Data = data; }
			public bool enabled { get { return m_Data.enabled; } set { m_Data.enabled = value; } }
		}
	}

	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Camera : Behaviour
	{
		public Color backgroundColor { get; set; }
		public CameraClearFlags clearFlags { get; set; }
		/// <summary>The first enabled camera tagged MainCamera.</summary>
		public static Camera main
		{
			get { return Host.LiveObjects().Where(g => g.activeInHierarchy && g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
		}
	}

	public class Light : Behaviour
	{
		public Color color { get; set; } = Color.white;
	}

	public class Canvas : Behaviour { }
	public enum FogMode { Linear = 1, Exponential, ExponentialSquared }

	public static class RenderSettings
	{
		public static Material skybox { get; set; }
		public static bool fog { get; set; }
		public static Color fogColor { get; set; }
		public static FogMode fogMode { get; set; }
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; }
		public static Color ambientLight { get; set; }
		public static Color ambientSkyColor { get; set; }
		public static Color ambientEquatorColor { get; set; }
		public static Color ambientGroundColor { get; set; }
	}

	// ---- audio -----------------------------------------------------------------------------------

	public class AudioClip : Object
	{
		public float length { get; set; } = 1f;
		/// <summary>Stand-in only: a named clip of this length.</summary>
		public static AudioClip Create(string name, float length) { return new AudioClip { name = name, length = length }; }
	}

	/// <summary>isPlaying is true from Play until Stop or the end of the clip.</summary>
	[StandInState]
	public class AudioSource : Behaviour
	{
		float m_StartedAt = -1f, m_PausedAt = -1f;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		/// <summary>Stand-in only: every clip this source started, in order.</summary>
		public List<AudioClip> played { get; private set; } = new List<AudioClip>();
		public bool isPlaying
		{
			get { return m_StartedAt >= 0f && m_PausedAt < 0f && clip != null && (loop || Time.unscaledTime - m_StartedAt < clip.length / Mathf.Max(Mathf.Abs(pitch), 0.01f)); }
		}
		public void Play() { if (clip != null) played.Add(clip); m_StartedAt = Time.unscaledTime; m_PausedAt = -1f; }
		public void Stop() { m_StartedAt = -1f; m_PausedAt = -1f; }
		public float spatialBlend { get; set; }
		public void Pause() { m_PausedAt = Time.unscaledTime; }
		public void UnPause() { if (m_PausedAt >= 0f && m_StartedAt >= 0f) m_StartedAt += Time.unscaledTime - m_PausedAt; m_PausedAt = -1f; }
		public void PlayOneShot(AudioClip c, float volumeScale = 1f) { if (c != null) played.Add(c); }
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}
}
