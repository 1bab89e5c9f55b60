using System;
using System.Collections.Generic;
using System.ComponentModel;
using DalreDex.Core;
using DalreDex.Localization;

namespace DalreDex
{
    /// <summary>
    /// Turns text into typed values: enums by name, a few engine types by the parsers here, and
    /// anything else through a TypeConverter.
    /// </summary>
    public static class StringParser
    {
        private delegate Object ParseFunction(String a_Text);
        /// <summary>
        /// Built in the static initializer so the table is ready before the first Parse. A type
        /// added here takes precedence over TypeConverter.
        /// </summary>
        private static Dictionary<Type, ParseFunction> ms_TypeParseDictionary = CreateTypeParseDictionary();

        private static Dictionary<Type, ParseFunction> CreateTypeParseDictionary()
        {
            var typeParseDictionary = new Dictionary<Type, ParseFunction>();
            typeParseDictionary.Add(typeof(UnityEngine.Vector2), (String a_Text) => { return ParseVector2(a_Text); });
            typeParseDictionary.Add(typeof(Core.IVector2), (String a_Text) => { return ParseIVector2(a_Text); });
            typeParseDictionary.Add(typeof(UnityEngine.Vector3), (String a_Text) => { return ParseVector3(a_Text); });
            typeParseDictionary.Add(typeof(UnityEngine.Vector4), (String a_Text) => { return ParseVector4(a_Text); });
            typeParseDictionary.Add(typeof(UnityEngine.Color), (String a_Text) => { return ParseColor(a_Text); });
            typeParseDictionary.Add(typeof(TextLabel), (String a_Text) => { return ParseTextLabel(a_Text); });
            return typeParseDictionary;
        }

        public static UnityEngine.Vector2 ParseVector2(String a_Text)
        {
            String textData = a_Text;
            // Expects comma-separated components, e.g. "1.5,2". float.Parse uses the current
            // culture, unlike the invariant converter in Parse.
            String[] arrayValues = textData.Split(',');
            Assert.Check(arrayValues.Length == 2, "Invalid Vector2 length Value: " + a_Text);
            float x = float.Parse(arrayValues[0]);
            float y = float.Parse(arrayValues[1]);
            return new UnityEngine.Vector2(x, y);
        }

        public static Core.IVector2 ParseIVector2(String a_Text)
        {
            UnityEngine.Vector2 unityVector = ParseVector2(a_Text);
            // The casts truncate toward zero: "2.7,-1.9" gives (2, -1).
            return new Core.IVector2((int)unityVector.x, (int)unityVector.y);
        }

        public static UnityEngine.Vector3 ParseVector3(String a_Text)
        {
            String textData = a_Text;
            String[] arrayValues = textData.Split(',');
            Assert.Check(arrayValues.Length == 3, "Invalid Vector3 length Value: " + a_Text);
            float x = float.Parse(arrayValues[0]);
            float y = float.Parse(arrayValues[1]);
            float z = float.Parse(arrayValues[2]);
            return new UnityEngine.Vector3(x, y, z);
        }

        public static UnityEngine.Vector4 ParseVector4(String a_Text)
        {
            String textData = a_Text;
            String[] arrayValues = textData.Split(',');
            Assert.Check(arrayValues.Length == 4, "Invalid Vector4 length Value: " + a_Text);
            float x = float.Parse(arrayValues[0]);
            float y = float.Parse(arrayValues[1]);
            float z = float.Parse(arrayValues[2]);
            float w = float.Parse(arrayValues[3]);
            return new UnityEngine.Vector4(x, y, z, w);
        }

        public static UnityEngine.Color ParseColor(String a_Text)
        {
            // Format is "RRGGBB,alpha", e.g. "ff8000,0.5" gives r = 1, g ≈ 0.502, b = 0, alpha
            // 0.5.
            String[] parts = a_Text.Split(',');
            int colorHex = 0;
            try
            {
                // Base-16 Convert accepts an optional "0x" prefix. Bits above the low 24 are
                // ignored by the masks below.
                colorHex = Convert.ToInt32(parts[0], 16);
            }
            catch (FormatException ex)
            {
                Assert.Fail("Unable to parse color value " + parts[0] + "(" + a_Text + ") Exception occured: " + ex.Message);
            }

            float alpha = 1.0f;
            try
            {
                alpha = float.Parse(parts[1]);
            }
            catch (FormatException ex)
            {
                Assert.Fail("Unable to parse color alpha value " + parts[1] + "(" + a_Text + ") Exception occured: " + ex.Message);
            }


            // Each channel is masked out of the packed value and scaled from 0–255 to 0–1.
            float r = ((colorHex & 0xff0000) >> 16) / (float)0xff;
            float g = ((colorHex & 0x00ff00) >> 8) / (float)0xff;
            float b = ((colorHex & 0x0000ff)) / (float)0xff;

            return new UnityEngine.Color(r, g, b, alpha);
        }

        public static TextLabel ParseTextLabel(String a_Text)
        {
            // The text must be a defined ELabelID member name.
            ELabelID labeldId = ParseEnum<ELabelID>(a_Text);
            return new TextLabel(labeldId);
        }

        public static ENUM_TYPE ParseEnum<ENUM_TYPE>(System.String a_Text) where ENUM_TYPE : struct, IConvertible
        {
            return (ENUM_TYPE)StringParser.ParseEnum(typeof(ENUM_TYPE), a_Text);
        }

        public static Object ParseEnum(Type a_EnumType, String a_Text)
        {
            Assert.Check(a_EnumType.IsEnum, "ENUM_TYPE must be an enum. " + a_EnumType + " is not enum");
            Assert.Check(String.IsNullOrEmpty(a_Text) == false, "String cannot be null or empty!");
            // IsDefined on a string matches member names only, and case-sensitively. A numeric
            // string such as "3" fails here even though Enum.Parse would accept it.
            Assert.Check(Enum.IsDefined(a_EnumType, a_Text), "Unknown enum value '" + a_Text + "' for type " + a_EnumType);
            return System.Enum.Parse(a_EnumType, a_Text);
        }

        public static Object Parse(Type a_Type, String a_Value)
        {
            Object returnValue = null;
            // Enums are checked first, then the dedicated parsers, then TypeConverter. This order
            // lets a dedicated parser override a type's default converter.
            if (a_Type.IsEnum)
            {
                returnValue = StringParser.ParseEnum(a_Type, a_Value);
            }
            else if(ms_TypeParseDictionary.ContainsKey(a_Type))
            {
                returnValue = ms_TypeParseDictionary[a_Type](a_Value);
            }
            else
            {
                try
                {
                    TypeConverter converter = TypeDescriptor.GetConverter(a_Type);
                    // Uses invariant culture, so "1.5" parses the same on every machine.
                    returnValue = converter.ConvertFromInvariantString(a_Value);
                }
                catch (NotSupportedException ex)
                {
                    Assert.Fail("Could not convert string to " + a_Type + " Ex: " + ex.Message);
                }
            }

            // A converter may also return null without throwing, and this check catches that case
            // too.
            Assert.Check(returnValue != null, "Unable to parse " + a_Value + " to type " + a_Type);
            return returnValue;
        }
    }
}
