/*
 * Builds Unity GUIStyles from static style data and keeps one loaded style per style ID.
 * UIStyle.LoadFromStaticData reads the ID, then copies each optional property that is present into
 * a fresh GUIStyle, leaving absent ones at GUIStyle defaults. UIStyleManager loads every style
 * record at construction and on ReloadStyles, storing each in an array slot indexed by its ID.
 * UIStyle.Default is never loaded, so its Style stays null. Elements test for that null and fall
 * back to the GUI skin's default look.
 */
using System;
using DalreDex.Core;
using DalreDex.StaticData;
using UnityEngine;

namespace DalreDex.UserInterface.Style
{
	public class UIStyle
	{
		public UIStyle()
		{
		}

		public EUIStyleID StyleID
		{
			get;
			private set;
		}

		public GUIStyle Style
		{
			get;
			private set;
		}

		public static UIStyle Default
		{
			get
			{
				return ms_DefaultStyle;
			}
		}

		/// <summary>
		/// Each call creates a new GUIStyle, so a reload never keeps settings from an earlier load.
		/// </summary>
		public void LoadFromStaticData(UIStyleData a_StaticData)
		{
			StyleID = a_StaticData.GetValue<EUIStyleID>(EUIStyleProperty.StyleID);

			Style = new GUIStyle();

			if (a_StaticData.HasValue(EUIStyleProperty.Border))
			{
				var borderData = a_StaticData.GetValue<Vector4>(EUIStyleProperty.Border);
				// Components map in order to left, right, top and bottom, and each is truncated
				// toward zero, so 2.7 becomes 2.
				Style.border = new RectOffset((int)borderData.x, (int)borderData.y, (int)borderData.z, (int)borderData.w);
			}

			if (a_StaticData.HasValue(EUIStyleProperty.Font))
			{
				var fontPath = a_StaticData.GetValue<string>(EUIStyleProperty.Font);
				Style.font = Resources.Load<Font>(fontPath);
				Assert.Check(Style.font != null, "Unable to find font at path " + fontPath + " for style " + StyleID);
			}

			if (a_StaticData.HasValue(EUIStyleProperty.FontSize))
			{
				Style.fontSize = a_StaticData.GetValue<int>(EUIStyleProperty.FontSize);
			}

			if (a_StaticData.HasValue(EUIStyleProperty.NormalBackgroundImage))
			{
				var gui_Image_Path = a_StaticData.GetValue<string>(EUIStyleProperty.NormalBackgroundImage);
				Style.normal.background = Resources.Load<Texture2D>(gui_Image_Path);
				Assert.Check(Style.normal.background != null, "Unable to load image for GUI style at path " + gui_Image_Path + " for style " + StyleID);
			}

			if (a_StaticData.HasValue(EUIStyleProperty.NormalTextColor))
			{
				Style.normal.textColor = a_StaticData.GetValue<Color>(EUIStyleProperty.NormalTextColor);
			}

			if (a_StaticData.HasValue(EUIStyleProperty.TextAlign))
			{
				Style.alignment = a_StaticData.GetValue<TextAnchor>(EUIStyleProperty.TextAlign);
			}
		}

		private static UIStyle ms_DefaultStyle = new UIStyle();
	}

	/// <summary>
	/// Holds one UIStyle per EUIStyleID. The array size comes from the number of enum names and
	/// each style is stored at its cast ID, so the IDs must run from zero without gaps.
	/// </summary>
	public class UIStyleManager
	{
		public UIStyleManager()
		{
			int styleCount = Enum.GetNames(typeof(EUIStyleID)).Length;
			m_LoadedStyles = new UIStyle[styleCount];

			LoadAllStyles();
		}

		/// <summary>
		/// Reloading replaces each slot that has data with a new UIStyle object. Callers keeping an
		/// old UIStyle keep the old settings, and slots without data keep whatever they held
		/// before.
		/// </summary>
		public void ReloadStyles()
		{
			LoadAllStyles();
		}

		/// <summary>
		/// Asserts when no data ever supplied a style for this ID, since that slot is still null.
		/// </summary>
		public UIStyle GetStyleByID(EUIStyleID a_StyleID)
		{
			UIStyle foundStyle = FindUIStyle(a_StyleID);
			Assert.Check(!(foundStyle == null), "UIStyle " + a_StyleID + " not loaded!");

			return foundStyle;
		}

		private UIStyle LoadUIStyle(UIStyleData a_StyleData)
		{
			UIStyle newStyle = new UIStyle();
			newStyle.LoadFromStaticData(a_StyleData);

			// If two records carry the same ID, the one loaded later replaces the earlier.
			m_LoadedStyles[(int)a_StyleData.GetValue<EUIStyleID>(EUIStyleProperty.StyleID)] = newStyle;

			return newStyle;
		}

		private UIStyle FindUIStyle(EUIStyleID a_StyleID)
		{
			return m_LoadedStyles[(int)a_StyleID];
		}

		private void LoadAllStyles()
		{
			var allStyleData = StaticDataManager.GetAllData<UIStyleData>();
			foreach (var styleData in allStyleData)
			{
				LoadUIStyle(styleData);
			}
		}

		UIStyle[] m_LoadedStyles;
	}
}
