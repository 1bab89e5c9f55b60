/*
 * Wraps one float and passes each new value to an optional callback whenever the setter changes
 * it. Its registered static serializer reads and writes the backing field directly, bypassing the
 * setter, so loading a value does not fire the callback.
 */
using System;

namespace DalreDex.VisualScripting.PropertyTypes
{
	/// <summary>
	/// A float value between 0 and 1. Used as property value type.
	/// </summary>
	[ValueSerializerClass]
	public class UnitRange
	{
		private Action<float>	m_ValueChangedCallback;
		private float			m_Unit;

		public UnitRange( Action<float> a_OnValueChanged )
		{
			m_ValueChangedCallback	= a_OnValueChanged;
		}

		public float Unit 
		{
			get
			{
				return m_Unit;
			}
			set
			{
				// An assignment equal to the current value is ignored, so setting the same number
				// twice notifies only once.
				if( m_Unit != value )
				{
					m_Unit = value;
					OnValueChanged();
				}
			}
		}

		private void OnValueChanged()
		{
			if( m_ValueChangedCallback != null )
			{
				m_ValueChangedCallback( m_Unit );
			}
		}

		[ValueSerializerFunction ( typeof (UnitRange) ) ]
		private static void Serialize( VisualScriptingSerializer a_Serializer, ref object a_Value )
		{
			UnitRange value = (UnitRange)a_Value;
			float unit = value.m_Unit;
			a_Serializer.Serialize( ref unit );
			value.m_Unit = unit;
		}
	}
}
