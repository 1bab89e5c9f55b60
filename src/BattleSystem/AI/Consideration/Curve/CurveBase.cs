/*
 * Base for curves that map an input, normally from 0 to 1, to a score. InitializeFromStaticData
 * reads the shared out-of-range flag and then calls OnInitialize for subclass settings. Evaluate
 * asserts the input range unless that flag is set, then delegates to OnEvaluate.
 */
using DalreDex.StaticData;
using UnityEngine;
using DalreDex.Core;


namespace DalreDex.BattleSystem.AI.Consideration.Curve
{
	public abstract class CurveBase 
	{
		private bool m_AllowValuesOutsideUnitRange = false;

		public void InitializeFromStaticData( AIConsiderationCurveData a_Data )
		{
			// The flag is read before OnInitialize, so subclasses see it already set.
			a_Data.TryGetValue<bool>(ECurveDataPropertyType.AllowValuesOutsideUnitRange, ref m_AllowValuesOutsideUnitRange);
			OnInitialize(a_Data);
		}
		protected virtual void OnInitialize( AIConsiderationCurveData a_Data )
		{
			// Do nothing
		}

		public float Evaluate( float a_InputUnit )
		{
			if( m_AllowValuesOutsideUnitRange == false )
			{
				Core.Assert.Check( a_InputUnit >= 0.0f && a_InputUnit <= 1.0f , "Input unit for ConsiderationCurve must be between 0.0 and 1.0 inclusive. Value: " + a_InputUnit );
			}	

			return OnEvaluate( a_InputUnit );
		}
		protected abstract float OnEvaluate( float a_InputUnit );
		
	}
}
