// Engine stand-in: a plain replacement for Unity's rendering types, written for this project.
// Nothing is drawn: meshes keep their arrays, renderers keep their settings and give the world
// box of their mesh, cameras convert between screen and world.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Vertex, UV, colour and triangle arrays, and their bounds.</summary>
	public sealed class Mesh : Object
	{
		private Vector3[] m_Vertices = new Vector3[0];
		public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = (Vector3[])(value ?? new Vector3[0]).Clone(); } }
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Color[] colors { get; set; } = new Color[0];
		public int[] triangles { get; set; } = new int[0];
		/// <summary>The local box round the vertices, after RecalculateBounds.</summary>
		public Bounds bounds { get; set; }
		public void Clear()
		{
			m_Vertices = new Vector3[0];
			uv = new Vector2[0];
			colors = new Color[0];
			triangles = new int[0];
		}
		public void RecalculateBounds()
		{
			if (m_Vertices.Length == 0) { bounds = new Bounds(Vector3.zero, Vector3.zero); return; }
			Vector3 min = m_Vertices[0], max = m_Vertices[0];
			foreach (Vector3 v in m_Vertices)
			{
				min = VMath.Min(min, v);
				max = VMath.Max(max, v);
			}
			bounds = new Bounds((min + max) * 0.5f, max - min);
		}
	}

	/// <summary>Holds the mesh an object shows.</summary>
	public sealed class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
		public Mesh mesh { get { return sharedMesh ?? (sharedMesh = new Mesh()); } set { sharedMesh = value; } }
	}

	/// <summary>A shader, found by name.</summary>
	public sealed class Shader : Object
	{
		public static Shader Find(string _name) { return new Shader { name = _name }; }
	}

	/// <summary>Base of textures: a size.</summary>
	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	/// <summary>A picture of a given size; no pixels are kept.</summary>
	public sealed class Texture2D : Texture
	{
		public Texture2D(int _width, int _height) { width = _width; height = _height; }
	}

	/// <summary>A texture a camera renders into.</summary>
	public sealed class RenderTexture : Texture
	{
		public RenderTexture(int _width, int _height, int _depth) { width = _width; height = _height; }
	}

	/// <summary>A shader with its textures.</summary>
	public class Material : Object
	{
		private readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
		public Shader shader { get; set; }
		public Color color { get; set; } = Color.white;
		public Material(Shader _shader) { shader = _shader; name = _shader == null ? string.Empty : _shader.name; }
		public Material(Material _source) { shader = _source.shader; name = _source.name; color = _source.color; foreach (var t in _source.m_Textures) m_Textures[t.Key] = t.Value; }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public void SetTexture(string _name, Texture _texture) { m_Textures[_name] = _texture; }
		public Texture GetTexture(string _name) { Texture t; return m_Textures.TryGetValue(_name, out t) ? t : null; }
	}

	/// <summary>Draws an object; here it keeps its settings and gives its world bounds.</summary>
	public class Renderer : Component
	{
		private Material m_Material;
		private bool m_OwnMaterial;
		public bool enabled { get; set; } = true;
		public Material sharedMaterial { get { return m_Material; } set { m_Material = value; m_OwnMaterial = false; } }
		/// <summary>This renderer's own copy of its material.</summary>
		public Material material
		{
			get
			{
				if (m_Material != null && !m_OwnMaterial) { m_Material = new Material(m_Material); m_OwnMaterial = true; }
				return m_Material;
			}
			set { m_Material = value; m_OwnMaterial = true; }
		}
		public string sortingLayerName { get; set; } = "Default";
		public int sortingOrder { get; set; }
		public bool receiveShadows { get; set; } = true;
		public bool useLightProbes { get; set; } = true;
		public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;
		public Rendering.ReflectionProbeUsage reflectionProbeUsage { get; set; } = Rendering.ReflectionProbeUsage.BlendProbes;
		/// <summary>The world box of the object's mesh (through its transform).</summary>
		public Bounds bounds
		{
			get
			{
				MeshFilter filter = GetComponent<MeshFilter>();
				Bounds local = filter != null && filter.sharedMesh != null ? filter.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.zero);
				Vector3 min = local.min, max = local.max;
				bool first = true;
				Vector3 wmin = Vector3.zero, wmax = Vector3.zero;
				for (int i = 0; i < 8; ++i)
				{
					Vector3 corner = new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z);
					Vector3 w = transform.TransformPoint(corner);
					wmin = first ? w : VMath.Min(wmin, w);
					wmax = first ? w : VMath.Max(wmax, w);
					first = false;
				}
				return new Bounds((wmin + wmax) * 0.5f, wmax - wmin);
			}
		}
	}

	/// <summary>Draws the mesh of its MeshFilter.</summary>
	public sealed class MeshRenderer : Renderer { }

	/// <summary>Something a ray can hit; its box is its renderer's bounds.</summary>
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public Bounds bounds
		{
			get
			{
				Renderer r = GetComponent<Renderer>();
				return r != null ? r.bounds : new Bounds(transform.position, Vector3.zero);
			}
		}
	}

	/// <summary>A box collider.</summary>
	public sealed class BoxCollider : Collider { }

	/// <summary>What a ray hit.</summary>
	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	/// <summary>Ray casts against the colliders' boxes.</summary>
	public static class Physics
	{
		/// <summary>The nearest active collider on a layer in the mask whose box the ray enters within the distance.</summary>
		public static bool Raycast(Ray _ray, out RaycastHit _hit, float _distance, int _layerMask)
		{
			_hit = new RaycastHit();
			float best = float.MaxValue;
			foreach (Object o in Engine.FindAll(typeof(Collider), false))
			{
				Collider c = (Collider)o;
				if (!c.enabled || (_layerMask & (1 << c.gameObject.layer)) == 0) continue;
				float d;
				if (Enter(c.bounds, _ray, out d) && d <= _distance && d < best)
				{
					best = d;
					_hit = new RaycastHit { collider = c, point = _ray.GetPoint(d), distance = d };
				}
			}
			return _hit.collider != null;
		}
		public static bool Raycast(Ray _ray, out RaycastHit _hit, float _distance) { return Raycast(_ray, out _hit, _distance, ~0); }
		public static bool Raycast(Ray _ray, out RaycastHit _hit) { return Raycast(_ray, out _hit, float.MaxValue, ~0); }

		/// <summary>Slab test: the distance at which the ray enters the box.</summary>
		private static bool Enter(Bounds _b, Ray _ray, out float _d)
		{
			float tmin = 0.0f, tmax = float.MaxValue;
			Vector3 o = _ray.origin, dir = _ray.direction, min = _b.min, max = _b.max;
			for (int i = 0; i < 3; ++i)
			{
				if (Math.Abs(VMath.At(dir, i)) < 1e-8f)
				{
					if (VMath.At(o, i) < VMath.At(min, i) || VMath.At(o, i) > VMath.At(max, i)) { _d = 0; return false; }
					continue;
				}
				float t1 = (VMath.At(min, i) - VMath.At(o, i)) / VMath.At(dir, i), t2 = (VMath.At(max, i) - VMath.At(o, i)) / VMath.At(dir, i);
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				tmin = Math.Max(tmin, t1);
				tmax = Math.Min(tmax, t2);
				if (tmin > tmax) { _d = 0; return false; }
			}
			_d = tmin;
			return true;
		}
	}

	/// <summary>Per-axis helpers for boxes.</summary>
	internal static class VMath
	{
		internal static Vector3 Min(Vector3 _a, Vector3 _b) { return new Vector3(Math.Min(_a.x, _b.x), Math.Min(_a.y, _b.y), Math.Min(_a.z, _b.z)); }
		internal static Vector3 Max(Vector3 _a, Vector3 _b) { return new Vector3(Math.Max(_a.x, _b.x), Math.Max(_a.y, _b.y), Math.Max(_a.z, _b.z)); }
		internal static float At(Vector3 _v, int _i) { return _i == 0 ? _v.x : _i == 1 ? _v.y : _v.z; }
	}

	/// <summary>Layer names: Unity's built-in ones.</summary>
	public struct LayerMask
	{
		private static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };
		public static int NameToLayer(string _name) { return Array.IndexOf(s_Names, _name); }
	}

	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
	public enum RenderingPath { UsePlayerSettings = -1, VertexLit = 0, Forward = 1, DeferredLighting = 2, DeferredShading = 3 }

	/// <summary>A camera: orthographic or perspective, converting screen points to the world.</summary>
	public sealed class Camera : Behaviour
	{
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5.0f;
		public float fieldOfView { get; set; } = 60.0f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000.0f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public Color backgroundColor { get; set; }
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public bool hdr { get; set; }
		public bool useOcclusionCulling { get; set; } = true;
		public RenderingPath renderingPath { get; set; } = RenderingPath.UsePlayerSettings;
		public RenderTexture targetTexture { get; set; }
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }
		public float aspect { get { return (float)pixelWidth / pixelHeight; } }

		/// <summary>Half the view's size at a distance in front of the camera.</summary>
		private Vector2 HalfSize(float _distance)
		{
			float h = orthographic ? orthographicSize : _distance * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(h * aspect, h);
		}

		/// <summary>A screen point (pixels, z = distance) to a world point.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 _p)
		{
			Vector2 half = HalfSize(_p.z);
			Vector3 local = new Vector3((_p.x / pixelWidth * 2 - 1) * half.x, (_p.y / pixelHeight * 2 - 1) * half.y, _p.z);
			return transform.position + transform.rotation * local;
		}

		/// <summary>The ray from the camera through a screen point.</summary>
		public Ray ScreenPointToRay(Vector3 _p)
		{
			if (orthographic)
			{
				Vector3 start = ScreenToWorldPoint(new Vector3(_p.x, _p.y, nearClipPlane));
				return new Ray(start, transform.forward);
			}
			Vector3 far = ScreenToWorldPoint(new Vector3(_p.x, _p.y, 1.0f));
			return new Ray(transform.position, far - transform.position);
		}

		/// <summary>A world point to viewport space (0..1 across the view, z = distance).</summary>
		public Vector3 WorldToViewportPoint(Vector3 _p)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (_p - transform.position);
			Vector2 half = HalfSize(local.z);
			float x = half.x == 0 ? 0.5f : local.x / half.x * 0.5f + 0.5f;
			float y = half.y == 0 ? 0.5f : local.y / half.y * 0.5f + 0.5f;
			return new Vector3(x, y, local.z);
		}
	}
}

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
	public enum ReflectionProbeUsage { Off, BlendProbes, BlendProbesAndSkybox, Simple }
}
