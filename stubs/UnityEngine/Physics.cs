// Stand-in for the Unity engine: colliders, CharacterController and Physics (trigger messages, mouse messages, IgnoreCollision).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Flags]
	public enum CollisionFlags
	{
		None = 0,
		Sides = 1,
		Above = 2,
		Below = 4
	}

	/// <summary>
	/// A collider's shape in world space: an axis-aligned box, or an upright capsule (a sphere
	/// is a capsule whose segment has no length).
	/// </summary>
	internal struct WorldShape
	{
		public bool isBox;
		public Vector3 min, max;        // the box, or the capsule's enclosing box
		public float x, z, y0, y1, r;   // capsule: axis at (x, z) from y0 to y1, radius r

		public static WorldShape Box(Vector3 min, Vector3 max)
		{
			WorldShape s = new WorldShape();
			s.isBox = true;
			s.min = min;
			s.max = max;
			return s;
		}

		public static WorldShape Capsule(float x, float z, float y0, float y1, float r)
		{
			WorldShape s = new WorldShape();
			s.x = x;
			s.z = z;
			s.y0 = Math.Min(y0, y1);
			s.y1 = Math.Max(y0, y1);
			s.r = r;
			s.min = new Vector3(x - r, s.y0 - r, z - r);
			s.max = new Vector3(x + r, s.y1 + r, z + r);
			return s;
		}

		private static float Gap(float a0, float a1, float b0, float b1)
		{
			return Math.Max(0f, Math.Max(b0 - a1, a0 - b1));
		}

		/// <summary>Whether the two shapes overlap (touching is not overlapping).</summary>
		public static bool Overlap(WorldShape a, WorldShape b)
		{
			if (a.isBox && b.isBox)
				return a.min.x < b.max.x && a.max.x > b.min.x && a.min.y < b.max.y && a.max.y > b.min.y && a.min.z < b.max.z && a.max.z > b.min.z;
			if (a.isBox) {
				WorldShape t = a;
				a = b;
				b = t;
			}
			if (b.isBox) {
				float dx = Gap(a.x, a.x, b.min.x, b.max.x);
				float dy = Gap(a.y0, a.y1, b.min.y, b.max.y);
				float dz = Gap(a.z, a.z, b.min.z, b.max.z);
				return dx * dx + dy * dy + dz * dz < a.r * a.r;
			}
			float hx = a.x - b.x, hz = a.z - b.z;
			float gy = Gap(a.y0, a.y1, b.y0, b.y1);
			float rr = a.r + b.r;
			return hx * hx + hz * hz + gy * gy < rr * rr;
		}
	}

	/// <summary>
	/// Base of the colliders. Every collider made is known to Physics, which checks the live,
	/// enabled ones on active GameObjects for trigger overlaps and mouse hits.
	/// </summary>
	public class Collider : Component
	{
		private static readonly List<Collider> registered = new List<Collider>();
		// Creation order, kept outside the object so that a clone (which copies every field) gets its own.
		private static readonly Dictionary<Collider, long> serials = new Dictionary<Collider, long>(ReferenceEqualityComparer.Instance);
		private static long nextSerial;

		[SerializeField] private bool m_Enabled = true;
		[SerializeField] private bool m_IsTrigger;

		/// <summary>Creation order; gives pairs and messages a fixed order.</summary>
		internal long serial {
			get {
				long s;
				return serials.TryGetValue(this, out s) ? s : 0;
			}
		}

		public Collider()
		{
			Register();
		}

		internal override void OnEngineAwake()
		{
			Register();
		}

		private void Register()
		{
			if (!serials.ContainsKey(this)) {
				serials[this] = ++nextSerial;
				registered.Add(this);
			}
		}

		/// <summary>The colliders that take part now, in creation order; destroyed ones are forgotten.</summary>
		internal static List<Collider> Active()
		{
			List<Collider> list = new List<Collider>();
			bool removed = false;
			for (int i = 0; i < registered.Count; i++) {
				Collider c = registered[i];
				if (c == null) {
					serials.Remove(c);
					removed = true;
					continue;
				}
				if (c.Participates)
					list.Add(c);
			}
			if (removed)
				registered.RemoveAll(c => !serials.ContainsKey(c));
			return list;
		}

		internal bool Participates {
			get {
				if (this == null)
					return false;
				GameObject go = gameObject;
				return m_Enabled && go != null && go.activeInHierarchy;
			}
		}

		public bool isTrigger {
			get { return m_IsTrigger; }
			set { m_IsTrigger = value; }
		}

		internal virtual WorldShape GetShape()
		{
			Vector3 p = transform.position;
			return WorldShape.Box(p, p);
		}

		/// <summary>Distance along the ray to where it enters the collider, or -1 (a ray starting inside does not hit).</summary>
		internal virtual float Raycast(Ray ray)
		{
			return -1f;
		}

		internal static float MaxAbs(Vector3 v)
		{
			return Math.Max(Math.Abs(v.x), Math.Max(Math.Abs(v.y), Math.Abs(v.z)));
		}

		/// <summary>Where a ray enters a sphere, or -1.</summary>
		internal static float RaySphere(Ray ray, Vector3 center, float radius)
		{
			Vector3 o = ray.origin - center;
			Vector3 d = ray.direction;
			float b = Vector3.Dot(o, d);
			float c = Vector3.Dot(o, o) - radius * radius;
			if (c <= 0f)
				return -1f;
			float disc = b * b - c;
			if (disc < 0f)
				return -1f;
			float t = -b - (float)Math.Sqrt(disc);
			return t >= 0f ? t : -1f;
		}
	}

	/// <summary>A box of `size` around `center`, both in the transform's local space.</summary>
	public class BoxCollider : Collider
	{
		[SerializeField] private Vector3 m_Center = Vector3.zero;
		[SerializeField] private Vector3 m_Size = Vector3.one;

		public Vector3 center {
			get { return m_Center; }
			set { m_Center = value; }
		}

		public Vector3 size {
			get { return m_Size; }
			set { m_Size = value; }
		}

		/// <summary>The world box enclosing the (possibly rotated) box; exact for right-angle rotations.</summary>
		internal override WorldShape GetShape()
		{
			Matrix4x4 m = transform.localToWorldMatrix;
			Vector3 h = m_Size * 0.5f;
			Vector3 min = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
			Vector3 max = new Vector3(float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity);
			for (int i = 0; i < 8; i++) {
				Vector3 corner = m_Center + new Vector3((i & 1) != 0 ? h.x : -h.x, (i & 2) != 0 ? h.y : -h.y, (i & 4) != 0 ? h.z : -h.z);
				Vector3 w = m.MultiplyPoint3x4(corner);
				min = Vector3.Min(min, w);
				max = Vector3.Max(max, w);
			}
			return WorldShape.Box(min, max);
		}

		/// <summary>Exact for the oriented box: the ray is taken into the box's local space.</summary>
		internal override float Raycast(Ray ray)
		{
			Matrix4x4 w2l = transform.worldToLocalMatrix;
			Vector3 o = w2l.MultiplyPoint3x4(ray.origin);
			Vector3 d = w2l.MultiplyVector(ray.direction);
			Vector3 h = new Vector3(Math.Abs(m_Size.x), Math.Abs(m_Size.y), Math.Abs(m_Size.z)) * 0.5f;
			return Physics.RayBox(o, d, m_Center - h, m_Center + h, float.NegativeInfinity);
		}
	}

	/// <summary>A sphere around `center` (local space); the radius grows with the largest scale axis.</summary>
	public class SphereCollider : Collider
	{
		[SerializeField] private Vector3 m_Center = Vector3.zero;
		[SerializeField] private float m_Radius = 0.5f;

		public Vector3 center {
			get { return m_Center; }
			set { m_Center = value; }
		}

		public float radius {
			get { return m_Radius; }
			set { m_Radius = value; }
		}

		private float WorldRadius {
			get { return Math.Abs(m_Radius) * MaxAbs(transform.lossyScale); }
		}

		internal override WorldShape GetShape()
		{
			Vector3 c = transform.TransformPoint(m_Center);
			return WorldShape.Capsule(c.x, c.z, c.y, c.y, WorldRadius);
		}

		internal override float Raycast(Ray ray)
		{
			return RaySphere(ray, transform.TransformPoint(m_Center), WorldRadius);
		}
	}

	/// <summary>
	/// An upright capsule that moves by Move. It goes through other colliders, except that a
	/// downward move stops on top of a solid (non-trigger) box or sphere below it: the ground.
	/// </summary>
	public class CharacterController : Collider
	{
		[SerializeField] private Vector3 m_Center = Vector3.zero;
		[SerializeField] private float m_Radius = 0.5f;
		[SerializeField] private float m_Height = 2f;

		public Vector3 center {
			get { return m_Center; }
			set { m_Center = value; }
		}

		public float radius {
			get { return m_Radius; }
			set { m_Radius = value; }
		}

		private void Measure(out Vector3 worldCenter, out float halfHeight, out float worldRadius)
		{
			Transform t = transform;
			Vector3 s = t.lossyScale;
			worldCenter = t.TransformPoint(m_Center);
			worldRadius = Math.Abs(m_Radius) * Math.Max(Math.Abs(s.x), Math.Abs(s.z));
			halfHeight = Math.Max(Math.Abs(m_Height * s.y) * 0.5f, worldRadius);
		}

		internal override WorldShape GetShape()
		{
			Vector3 c;
			float half, r;
			Measure(out c, out half, out r);
			return WorldShape.Capsule(c.x, c.z, c.y - half + r, c.y + half - r, r);
		}

		internal override float Raycast(Ray ray)
		{
			WorldShape s = GetShape();
			float best = -1f;
			Vector3 o = ray.origin, d = ray.direction;
			// The side of the cylinder between the two end spheres.
			float ox = o.x - s.x, oz = o.z - s.z;
			float a = d.x * d.x + d.z * d.z;
			float b = ox * d.x + oz * d.z;
			float c = ox * ox + oz * oz - s.r * s.r;
			if (a > 1e-12f && c > 0f) {
				float disc = b * b - a * c;
				if (disc >= 0f) {
					float t = (-b - (float)Math.Sqrt(disc)) / a;
					float y = o.y + t * d.y;
					if (t >= 0f && y >= s.y0 && y <= s.y1)
						best = t;
				}
			}
			foreach (float cy in new float[] { s.y0, s.y1 }) {
				float t = RaySphere(ray, new Vector3(s.x, cy, s.z), s.r);
				if (t >= 0f && (best < 0f || t < best))
					best = t;
			}
			return best;
		}

		/// <summary>
		/// Moves the transform by motion, without colliding, except that moving down stops on the
		/// highest solid box or sphere under the capsule's axis whose top is below the capsule's
		/// middle (so a capsule sunk a little into the ground is lifted onto it).
		/// </summary>
		public CollisionFlags Move(Vector3 motion)
		{
			if (!Participates) {
				Debug.LogError("CharacterController.Move called on inactive controller");
				return CollisionFlags.None;
			}
			Transform t = transform;
			Vector3 c;
			float half, r;
			Measure(out c, out half, out r);
			Vector3 p = t.position;
			p.x += motion.x;
			p.z += motion.z;
			CollisionFlags flags = CollisionFlags.None;
			if (motion.y < 0f) {
				float feet = c.y - half;
				float ground = Physics.GroundBelow(this, c.x + motion.x, c.z + motion.z, c.y);
				if (feet + motion.y < ground) {
					p.y += ground - feet;
					flags = CollisionFlags.Below;
				} else {
					p.y += motion.y;
				}
			} else {
				p.y += motion.y;
			}
			t.position = p;
			return flags;
		}
	}

	/// <summary>
	/// The physics the game relies on. The engine calls Simulate after every FixedUpdate step and
	/// ProcessMouse once a frame before Update.
	/// </summary>
	public static class Physics
	{
		private struct Pair
		{
			public Collider a, b;   // a was made before b
			public long sa, sb;     // their serials
			public long key;
		}

		private const int IgnoreRaycastLayerIndex = 2;

		private static readonly HashSet<long> ignored = new HashSet<long>();
		private static List<Pair> touching = new List<Pair>();
		private static HashSet<long> touchingKeys = new HashSet<long>();
		private static GameObject hovered;
		private static GameObject pressed;

		// The taking-part colliders and their world shapes, taken at the last physics step or
		// first query of a frame; the mouse and the ground queries of that frame reuse them.
		private static List<Collider> snapColliders;
		private static WorldShape[] snapShapes;
		private static long[] snapSerials;
		private static int snapFrame = -1;

		private static void TakeSnapshot()
		{
			snapColliders = Collider.Active();
			int n = snapColliders.Count;
			snapShapes = new WorldShape[n];
			snapSerials = new long[n];
			for (int i = 0; i < n; i++) {
				snapShapes[i] = snapColliders[i].GetShape();
				snapSerials[i] = snapColliders[i].serial;
			}
			snapFrame = Time.frameCount;
		}

		private static void EnsureSnapshot()
		{
			if (snapColliders == null || snapFrame != Time.frameCount)
				TakeSnapshot();
		}

		private static long Key(long a, long b)
		{
			return (Math.Min(a, b) << 32) ^ Math.Max(a, b);
		}

		private static long Key(Collider a, Collider b)
		{
			return Key(a.serial, b.serial);
		}

		private static bool Ignored(Collider a, Collider b)
		{
			return ignored.Count > 0 && ignored.Contains(Key(a, b));
		}

		/// <summary>Makes the two colliders pass through each other and never trigger each other.</summary>
		public static void IgnoreCollision(Collider collider1, Collider collider2)
		{
			if (collider1 == null || collider2 == null)
				return;
			ignored.Add(Key(collider1, collider2));
		}

		/// <summary>
		/// Finds the trigger pairs that started or stopped overlapping since the last step and
		/// sends OnTriggerEnter/OnTriggerExit(Collider other) to both GameObjects. A pair counts
		/// when both colliders are enabled on active GameObjects (not the same one), one is a
		/// trigger, and the pair is not ignored. As in Unity, a pair that ends because a collider
		/// was disabled, deactivated or destroyed gets no exit message.
		/// </summary>
		internal static void Simulate()
		{
			TakeSnapshot();
			List<Collider> live = snapColliders;
			WorldShape[] shapes = snapShapes;
			long[] serials = snapSerials;
			int n = live.Count;
			bool[] trigger = new bool[n];
			for (int i = 0; i < n; i++)
				trigger[i] = live[i].isTrigger;
			List<Pair> now = new List<Pair>();
			for (int i = 0; i < n; i++) {
				if (!trigger[i])
					continue;
				ref WorldShape shapeA = ref shapes[i];
				for (int j = 0; j < n; j++) {
					ref WorldShape shapeB = ref shapes[j];
					if (shapeB.min.x >= shapeA.max.x || shapeB.max.x <= shapeA.min.x || shapeB.min.z >= shapeA.max.z || shapeB.max.z <= shapeA.min.z || shapeB.min.y >= shapeA.max.y || shapeB.max.y <= shapeA.min.y)
						continue;
					// Two triggers are paired once, from the earlier one.
					if (j == i || (j < i && trigger[j]))
						continue;
					Collider a = live[i], b = live[j];
					long key = Key(serials[i], serials[j]);
					if (ReferenceEquals(a.gameObject, b.gameObject) || !WorldShape.Overlap(shapeA, shapeB) || (ignored.Count > 0 && ignored.Contains(key)))
						continue;
					if (serials[i] < serials[j])
						now.Add(new Pair { a = a, b = b, sa = serials[i], sb = serials[j], key = key });
					else
						now.Add(new Pair { a = b, b = a, sa = serials[j], sb = serials[i], key = key });
				}
			}
			now.Sort((x, y) => x.sa != y.sa ? x.sa.CompareTo(y.sa) : x.sb.CompareTo(y.sb));
			HashSet<long> nowKeys = new HashSet<long>();
			foreach (Pair p in now)
				nowKeys.Add(p.key);

			List<Pair> before = touching;
			HashSet<long> beforeKeys = touchingKeys;
			touching = now;
			touchingKeys = nowKeys;

			foreach (Pair p in before) {
				if (nowKeys.Contains(p.key))
					continue;
				if (!p.a.Participates || !p.b.Participates)
					continue;
				Send(p.a, "OnTriggerExit", p.b);
				Send(p.b, "OnTriggerExit", p.a);
			}
			foreach (Pair p in now) {
				if (beforeKeys.Contains(p.key))
					continue;
				Send(p.a, "OnTriggerEnter", p.b);
				Send(p.b, "OnTriggerEnter", p.a);
			}
		}

		private static void Send(Collider to, string message, Collider other)
		{
			if (to == null || other == null)
				return;
			GameObject go = to.gameObject;
			if (go != null && go.activeInHierarchy)
				go.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>
		/// Where the ray o + t d enters the box, counting from t = from, or -1 when it misses the box or
		/// enters it before t = 0.
		/// </summary>
		internal static float RayBox(Vector3 o, Vector3 d, Vector3 min, Vector3 max, float from)
		{
			float tEnter = from, tExit = float.PositiveInfinity;
			for (int axis = 0; axis < 3; axis++) {
				float oa = o[axis], da = d[axis], lo = min[axis], hi = max[axis];
				if (Math.Abs(da) < 1e-12f) {
					if (oa < lo || oa > hi)
						return -1f;
					continue;
				}
				float t0 = (lo - oa) / da, t1 = (hi - oa) / da;
				if (t0 > t1) {
					float t = t0;
					t0 = t1;
					t1 = t;
				}
				tEnter = Math.Max(tEnter, t0);
				tExit = Math.Min(tExit, t1);
				if (tEnter > tExit)
					return -1f;
			}
			return float.IsNaN(tEnter) || tEnter < 0f ? -1f : tEnter;
		}

		/// <summary>
		/// Finds the collider that Camera.main sees under Input.mousePosition (the nearest hit of
		/// its ray, skipping the Ignore Raycast layer) and sends OnMouseExit/OnMouseEnter when that
		/// object changes, OnMouseDown to it when the left button goes down, and OnMouseUp to the
		/// object that got OnMouseDown when the button comes up.
		/// </summary>
		internal static void ProcessMouse()
		{
			GameObject hit = null;
			Camera cam = Camera.main;
			if (cam != null) {
				EnsureSnapshot();
				Ray ray = cam.ScreenPointToRay(Input.mousePosition);
				float reach = cam.farClipPlane - cam.nearClipPlane;
				float best = float.PositiveInfinity;
				for (int i = 0; i < snapColliders.Count; i++) {
					float near = RayBox(ray.origin, ray.direction, snapShapes[i].min, snapShapes[i].max, 0f);
					if (near < 0f || near > reach || near >= best)
						continue;
					Collider c = snapColliders[i];
					if (!c.Participates || c.gameObject.layer == IgnoreRaycastLayerIndex)
						continue;
					float t = c.Raycast(ray);
					if (t >= 0f && t <= reach && t < best) {
						best = t;
						hit = c.gameObject;
					}
				}
			}
			if (!ReferenceEquals(hit, hovered)) {
				GameObject old = hovered;
				hovered = hit;
				if (old != null && old.activeInHierarchy)
					old.SendMessage("OnMouseExit", null, SendMessageOptions.DontRequireReceiver);
				if (hit != null && hit.activeInHierarchy)
					hit.SendMessage("OnMouseEnter", null, SendMessageOptions.DontRequireReceiver);
			}
			if (Input.GetMouseButtonDown(0) && hovered != null && hovered.activeInHierarchy) {
				pressed = hovered;
				pressed.SendMessage("OnMouseDown", null, SendMessageOptions.DontRequireReceiver);
			}
			if (Input.GetMouseButtonUp(0) && !ReferenceEquals(pressed, null)) {
				GameObject up = pressed;
				pressed = null;
				if (up != null && up.activeInHierarchy)
					up.SendMessage("OnMouseUp", null, SendMessageOptions.DontRequireReceiver);
			}
		}

		/// <summary>
		/// The top of the highest solid collider under (x, z) whose top is not above maxTop, or
		/// negative infinity. Triggers, character controllers, colliders ignored with the mover
		/// and anything the mover carries do not count. Positions are those of the frame's
		/// last physics step.
		/// </summary>
		internal static float GroundBelow(CharacterController mover, float x, float z, float maxTop)
		{
			EnsureSnapshot();
			float best = float.NegativeInfinity;
			for (int i = 0; i < snapShapes.Length; i++) {
				WorldShape s = snapShapes[i];
				float top;
				if (s.isBox) {
					if (x < s.min.x || x > s.max.x || z < s.min.z || z > s.max.z)
						continue;
					top = s.max.y;
				} else {
					float dx = x - s.x, dz = z - s.z;
					float d2 = dx * dx + dz * dz;
					if (d2 > s.r * s.r)
						continue;
					top = s.y1 + (float)Math.Sqrt(s.r * s.r - d2);
				}
				if (top > maxTop || top <= best)
					continue;
				Collider g = snapColliders[i];
				if (g.isTrigger || g is CharacterController || !g.Participates || (ignored.Count > 0 && ignored.Contains(Key(mover.serial, snapSerials[i]))) || Carried(g.transform, mover.transform))
					continue;
				best = top;
			}
			return best;
		}

		/// <summary>Whether t is the mover's own transform or below it (the mover can not stand on what it carries).</summary>
		private static bool Carried(Transform t, Transform mover)
		{
			for (; t != null; t = t.parent)
				if (ReferenceEquals(t, mover))
					return true;
			return false;
		}

		/// <summary>Forgets trigger overlaps, ignored pairs and the mouse state (for a fresh run of the harness).</summary>
		internal static void ResetState()
		{
			ignored.Clear();
			touching = new List<Pair>();
			touchingKeys = new HashSet<long>();
			hovered = null;
			pressed = null;
			snapColliders = null;
			snapShapes = null;
			snapSerials = null;
			snapFrame = -1;
		}
	}
}
