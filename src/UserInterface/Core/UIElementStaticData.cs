/*
 * Wraps a UI element's static data and a SubstitutionList, so a property read returns either a
 * literal value or a placeholder replaced by a caller-supplied argument. Widget element data also
 * exposes its children, each wrapped with the same substitution list, so substitutions reach
 * nested elements.
 */
using System;

using UnityEngine;
using DalreDex.UserInterface;
using DalreDex.StaticData;
using DalreDex.Core;

namespace DalreDex.UserInterface.Core 
{ 
    public class UIElementStaticData
    {
        public UIElementStaticData(UIWidgetData.UIWidgetElementData a_StaticData, SubstitutionList a_SubstitutionList)
        {
            m_StaticData = a_StaticData;
            // The same object goes into both fields; only this constructor sets m_WidgetData,
            // which GetChildren and HasChildren require.
            m_WidgetData = a_StaticData;
            m_SubstitutionList = a_SubstitutionList;
        }

        public UIElementStaticData(UIElementData a_StaticData, SubstitutionList a_SubstitutionList)
        {
            m_StaticData = a_StaticData;
            m_SubstitutionList = a_SubstitutionList;
        }

        public bool HasValue(UIElement.EUIElementProperty a_Key)
        {
            return m_StaticData.HasValue(a_Key);
        }

        public T GetValue<T> (UIElement.EUIElementProperty a_Key)
        {
            T retValue = default(T);
            // A stored SubstitutionEntry marks the value as a placeholder: its Argument name is
            // hashed, looked up in the list and checked against ExpectedType.
            if (m_StaticData.IsValueOfType(a_Key, typeof(SubstitutionEntry)))
            {
                SubstitutionEntry replacementInfo = m_StaticData.GetValue<SubstitutionEntry>(a_Key);

                object arg = m_SubstitutionList.GetArgument(new HashCode(replacementInfo.Argument));
                Assert.Check(replacementInfo.ExpectedType.IsAssignableFrom(arg.GetType()), "Found substitution for argument " + replacementInfo.Argument + " but was not of expected type. Expected: " + replacementInfo.ExpectedType + " got " + arg.GetType() + " ( " + arg.ToString() + ")");

                // The cast to T must also succeed on the argument's runtime type, and for a value
                // type T that means the exact boxed type.
                retValue = (T)arg;
                
            }
            else
            {
                retValue = m_StaticData.GetValue<T>(a_Key);
            }


            return retValue;
        }

        public UIElementStaticData[] GetChildren()
        {
            Assert.Check(m_WidgetData != null, "Only ElementData specified, no widget data specified");
            Assert.Check(m_WidgetData.Children != null, "Could not get UIWidgetStaticData children as static data does not define children");

            int numChildren = m_WidgetData.Children.Length;
            UIElementStaticData [] retVal = new UIElementStaticData[numChildren];

            for (int i = 0; i < numChildren; i++)
            {
                // Each wrapper shares this object's m_SubstitutionList.
                retVal[i] = new UIElementStaticData(m_WidgetData.Children[i], m_SubstitutionList);
            }

            return retVal;
        }

        public bool HasChildren()
        {
            Assert.Check(m_WidgetData != null, "Only ElementData specified, no widget data specified");

            // A null array, not an empty one, is what means no children, so an empty array still
            // returns true.
            return m_WidgetData.Children != null;
        }

        
        UIElementData m_StaticData;
        UIWidgetData.UIWidgetElementData m_WidgetData;
        SubstitutionList m_SubstitutionList;
    }
}
