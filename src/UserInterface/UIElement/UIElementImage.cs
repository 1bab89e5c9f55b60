/*
 * Draws a texture, or a sub-rectangle of it, over the element's rectangle with a blend colour and
 * an optional material. The texture comes from a Resources path given in static data or through
 * SetImage. Subclasses change what is drawn by overriding GetSubImageArea, as the animated image
 * does for frames, or GetDrawRectangle.
 */
using DalreDex.Core;
using DalreDex.UserInterface.Core;

using UnityEngine;

namespace DalreDex.UserInterface.UIElement
{
	public class UIElementImage : UIElementStaticDataParsable
	{
		public UIElementImage()
		{
		}

		/// <summary>
		/// Drawing runs only during the Repaint event; the other GUI event passes draw nothing,
		/// which DrawImage's assert relies on.
		/// </summary>
		protected override void DoGUI()
		{
			if (Event.current.type == EventType.Repaint)
			{
				DrawImage(GetDrawRectangle(), m_ImageTexture, GetSubImageArea(), TransformedBlendColor);
			}
		}

		protected void DrawImage(Rect a_Rectangle, Texture2D a_Texture, Rect a_SubImageArea, Color a_BlendColor)
		{
			Assert.Check(Event.current.type == EventType.Repaint, "DrawImage should only be called on a repaint event");
			// Every channel is halved, so Color.white reaches DrawTexture as (0.5, 0.5, 0.5, 0.5).
			Color finalColor = a_BlendColor * new Color(0.5f, 0.5f, 0.5f, 0.5f);

			// Without a material DrawTexture uses its default; the zero borders stretch the whole
			// sub-image.
			if (m_Material == null)
			{
				Graphics.DrawTexture(a_Rectangle, a_Texture, a_SubImageArea, 0, 0, 0, 0, finalColor);
			}
			else
			{
				Graphics.DrawTexture(a_Rectangle, a_Texture, a_SubImageArea, 0, 0, 0, 0, finalColor, m_Material);
			}
		}

		/// <summary>
		/// The default area is the whole texture, in normalized coordinates.
		/// </summary>
		protected virtual Rect GetSubImageArea()
		{
			return new Rect(0.0f, 0.0f, 1.0f, 1.0f);
		}

		protected virtual Rect GetDrawRectangle()
		{
			return GetGUIRectangle();
		}

		/// <summary>
		/// ImageSource is required; a path that fails to load trips the assert in SetImage.
		/// </summary>
		protected override void ApplyTypeSpecificProperties(UIElementStaticData a_ElementData)
		{
			Assert.Check(a_ElementData.HasValue(EUIElementProperty.ImageSource), "UIElementImage requires ImageSource property to be set");

			var imagePath = a_ElementData.GetValue<string>(EUIElementProperty.ImageSource);
			SetImage(imagePath);
		}

		protected override void ResetTypeSpecificProperties()
		{
			m_ImageTexture = null;  // It appears to be okay not to free the texture if we don't create it ourselves
		}

		public void SetImage(string a_ImagePath)
		{
			m_ImageTexture = Resources.Load<Texture2D>(a_ImagePath);
			Assert.Check(m_ImageTexture != null, "Failed to load GUI Texture at location " + a_ImagePath);
		}

		public void SetMaterial(Material a_Material)
		{
			m_Material = a_Material;
		}

		private Texture2D m_ImageTexture;
		protected Material m_Material;
	}
}
