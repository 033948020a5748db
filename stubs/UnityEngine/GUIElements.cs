// Stand-in for the Unity engine: the legacy GUI elements GUIText and GUITexture (state only, nothing is drawn).
using System;

namespace UnityEngine
{
	/// <summary>Base of the screen-space elements placed by their transform's x and y in viewport coordinates.</summary>
	public class GUIElement : Behaviour
	{
	}

	public class GUIText : GUIElement
	{
		[SerializeField] private string m_Text = "";
		[SerializeField] private Material m_Material;

		public string text {
			get { return m_Text; }
			set { m_Text = value ?? ""; }
		}

		/// <summary>The text's material; one is made for the text if none was given.</summary>
		public Material material {
			get {
				if (m_Material == null) {
					m_Material = new Material();
					m_Material.name = "Font Material";
				}
				return m_Material;
			}
			set { m_Material = value; }
		}

	}

	public class GUITexture : GUIElement
	{
		[SerializeField] private Texture m_Texture;
		[SerializeField] private Color m_Color = new Color(0.5f, 0.5f, 0.5f, 0.5f);

		public Texture texture {
			get { return m_Texture; }
			set { m_Texture = value; }
		}

		public Color color {
			get { return m_Color; }
			set { m_Color = value; }
		}

	}
}
