/*
 * Creates UI elements from static data: it reads the element's type property, looks up the
 * constructor for that type, then applies the data's properties to the new element. The
 * type-to-constructor table is built once when the class is first used. A new element type needs
 * its own entry there, or creation asserts.
 */
using System;
using System.Collections.Generic;
using DalreDex.Core;
using DalreDex.StaticData;
using DalreDex.UserInterface.Core;

namespace DalreDex.UserInterface.UIElement
{
	public static class UIElementFactory
	{
		private static readonly Dictionary<EUIElementType, Func<UIElementStaticDataParsable>> ms_ElementConstructorList = CreateElementConstructorList();

		/// <summary>
		/// Looks the element up in static data by name and builds it with no second argument to
		/// UIElementStaticData.
		/// </summary>
		public static UIElementBase Create(string a_ElementName)
		{
			UIElementData uiData = StaticDataManager.GetData<UIElementData>(a_ElementName);
			UIElementStaticData staticData = new UIElementStaticData(uiData, null);

			UIElementBase newElement = CreateElementFromStaticData(staticData);
			return newElement;
		}

		/// <summary>
		/// The returned element has already had ApplyProperties run, so its type-specific values
		/// are set before the caller uses it.
		/// </summary>
		public static UIElementStaticDataParsable CreateElementFromStaticData(UIElementStaticData a_StaticData)
		{
			Assert.Check(a_StaticData.HasValue(EUIElementProperty.Type), "Static data found without UI Element Type value. Could not construct ui element.");

			EUIElementType elementType = a_StaticData.GetValue<EUIElementType>(EUIElementProperty.Type);
			UIElementStaticDataParsable newElement = CreateElementByTypeName(elementType);
			newElement.ApplyProperties(a_StaticData);

			return newElement;
		}

		/// <summary>
		/// TryGetValue leaves the delegate null for a type with no entry, which the assert reports.
		/// </summary>
		private static UIElementStaticDataParsable CreateElementByTypeName(EUIElementType a_ElementType)
		{
			Func<UIElementStaticDataParsable> foundType;
			ms_ElementConstructorList.TryGetValue(a_ElementType, out foundType);
			Assert.Check(foundType != null, "Could not create element by type name. Unknown element type name " + a_ElementType);

			return foundType();
		}

		/// <summary>
		/// Each entry is a lambda, so every Create call builds a new instance. Dictionary.Add
		/// throws on a duplicate type.
		/// </summary>
		private static Dictionary<EUIElementType, Func<UIElementStaticDataParsable>> CreateElementConstructorList()
		{
			Dictionary<EUIElementType, Func<UIElementStaticDataParsable>> list = new Dictionary<EUIElementType, Func<UIElementStaticDataParsable>>();

			list.Add(EUIElementType.AnimatedImage, () => { return new UIElementAnimatedImage(); });
			list.Add(EUIElementType.Button, () => { return new UIElementButton(); });
			list.Add(EUIElementType.Box, () => { return new UIElementBox(); });
			list.Add(EUIElementType.Container, () => { return new UIElementContainer(); });
			list.Add(EUIElementType.Image, () => { return new UIElementImage(); });
			list.Add(EUIElementType.Label, () => { return new UIElementLabel(); });
			list.Add(EUIElementType.List, () => { return new UIElementList(); });
			list.Add(EUIElementType.ProgressBar, () => { return new UIElementProgressBar(); });
			list.Add(EUIElementType.ProgressBar_Lagging, () => { return new UIElementProgressBarLagging(); });

			return list;
		}
	}
}
