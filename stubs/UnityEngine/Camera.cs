// Stand-in for the Unity engine: Camera (perspective projection from its transform; rendering draws a blank image).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A camera looks along +z of its transform. Viewport points run from (0,0) bottom left to
	/// (1,1) top right, screen points are pixels with the origin bottom left, and the z of a
	/// projected point is its distance in front of the camera along the view direction.
	/// </summary>
	public class Camera : Behaviour
	{
		private static readonly List<Camera> cameras = new List<Camera>();
		private static readonly HashSet<Camera> known = new HashSet<Camera>(ReferenceEqualityComparer.Instance);

		[SerializeField] private float m_FieldOfView = 60f;
		[SerializeField] private float m_NearClipPlane = 0.3f;
		[SerializeField] private float m_FarClipPlane = 1000f;
		[SerializeField] private Rect m_Rect = new Rect(0f, 0f, 1f, 1f);
		[SerializeField] private Color m_BackgroundColor = new Color(0.192f, 0.302f, 0.475f, 0f);
		[SerializeField] private RenderTexture m_TargetTexture;
		private float m_Aspect;
		private bool aspectSet;

		public Camera()
		{
			Register(this);
		}

		internal override void OnEngineAwake()
		{
			Register(this);
		}

		private static void Register(Camera c)
		{
			if (known.Add(c))
				cameras.Add(c);
		}

		/// <summary>The live cameras in creation order; destroyed ones are dropped.</summary>
		private static List<Camera> Live()
		{
			for (int i = cameras.Count - 1; i >= 0; i--) {
				if (cameras[i] == null) {
					known.Remove(cameras[i]);
					cameras.RemoveAt(i);
				}
			}
			return cameras;
		}

		private bool Active {
			get { return gameObject != null && enabled && gameObject.activeInHierarchy; }
		}

		/// <summary>The first enabled camera on an active GameObject tagged "MainCamera".</summary>
		public static Camera main {
			get {
				foreach (Camera c in Live())
					if (c.Active && c.gameObject.tag == "MainCamera")
						return c;
				return null;
			}
		}

		public float fieldOfView {
			get { return m_FieldOfView; }
			set { m_FieldOfView = value; }
		}

		public float nearClipPlane {
			get { return m_NearClipPlane; }
			set { m_NearClipPlane = value; }
		}

		public float farClipPlane {
			get { return m_FarClipPlane; }
			set { m_FarClipPlane = value; }
		}

		public RenderTexture targetTexture {
			get { return m_TargetTexture; }
			set { m_TargetTexture = value; }
		}

		/// <summary>The normalized part of the screen (or target texture) drawn to.</summary>
		public Rect rect {
			get { return m_Rect; }
			set {
				float x0 = Mathf.Clamp01(value.x), y0 = Mathf.Clamp01(value.y);
				float x1 = Mathf.Clamp01(value.x + value.width), y1 = Mathf.Clamp01(value.y + value.height);
				m_Rect = new Rect(x0, y0, Math.Max(0f, x1 - x0), Math.Max(0f, y1 - y0));
			}
		}

		private float TargetWidth {
			get { return m_TargetTexture != null ? m_TargetTexture.width : Screen.width; }
		}

		private float TargetHeight {
			get { return m_TargetTexture != null ? m_TargetTexture.height : Screen.height; }
		}

		public Rect pixelRect {
			get { return new Rect(m_Rect.x * TargetWidth, m_Rect.y * TargetHeight, m_Rect.width * TargetWidth, m_Rect.height * TargetHeight); }
			set { rect = new Rect(value.x / TargetWidth, value.y / TargetHeight, value.width / TargetWidth, value.height / TargetHeight); }
		}

		public float pixelWidth {
			get { return pixelRect.width; }
		}

		public float pixelHeight {
			get { return pixelRect.height; }
		}

		/// <summary>Width over height of the pixel rect unless set.</summary>
		public float aspect {
			get {
				if (aspectSet)
					return m_Aspect;
				float h = pixelHeight;
				return h > 0f ? pixelWidth / h : 1f;
			}
			set {
				m_Aspect = value;
				aspectSet = true;
			}
		}

		/// <summary>Cameras draw nothing; a target texture is left holding the background colour.</summary>
		public void Render()
		{
			if (m_TargetTexture != null)
				m_TargetTexture.Clear(m_BackgroundColor);
		}

		private float TanHalfFov {
			get { return (float)Math.Tan(m_FieldOfView * 0.5f * Math.PI / 180.0); }
		}

		/// <summary>The point in the camera's own axes: x right, y up, z along the view direction.</summary>
		private Vector3 ToCameraSpace(Vector3 world)
		{
			Transform t = transform;
			return Quaternion.Inverse(t.rotation) * (world - t.position);
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 c = ToCameraSpace(position);
			float a = aspect;
			float th = TanHalfFov;
			return new Vector3(0.5f + 0.5f * c.x / (c.z * th * a), 0.5f + 0.5f * c.y / (c.z * th), c.z);
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3(r.width != 0f ? (position.x - r.x) / r.width : 0f, r.height != 0f ? (position.y - r.y) / r.height : 0f, position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return ViewportToScreenPoint(WorldToViewportPoint(position));
		}

		/// <summary>A ray from the near plane through the viewport point.</summary>
		public Ray ViewportPointToRay(Vector3 position)
		{
			Transform t = transform;
			Quaternion rot = t.rotation;
			float a = aspect;
			float nx = 2f * position.x - 1f;
			float ny = 2f * position.y - 1f;
			float th = TanHalfFov;
			Vector3 dir = new Vector3(nx * th * a, ny * th, 1f);
			return new Ray(t.position + rot * (dir * m_NearClipPlane), rot * dir);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return ViewportPointToRay(ScreenToViewportPoint(position));
		}
	}
}
