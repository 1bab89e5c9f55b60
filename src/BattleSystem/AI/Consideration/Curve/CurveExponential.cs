/*
 * Scores input x as InitialValue + x^Exponent * Strength, each value optionally read from static
 * data. With the defaults 0, 1 and 2, input 0.5 gives 0.25. Strength 2 with InitialValue 0.1 would
 * give 0.6.
 */
using DalreDex.StaticData;
using UnityEngine;

namespace DalreDex.BattleSystem.AI.Consideration.Curve
{
	[CurveType( EConsiderationCurveType.Exponential )]
	public class CurveExponential : CurveBase
	{
		private float m_InitialValue = 0.0f;
		private float m_Strength = 1.0f;
		private float m_Exponent = 2.0f;

		protected override void OnInitialize( AIConsiderationCurveData a_Data )
		{
			a_Data.TryGetValue<float>(ECurveDataPropertyType.Exponent , ref m_Exponent);
			a_Data.TryGetValue<float>( ECurveDataPropertyType.Strength , ref m_Strength );
			a_Data.TryGetValue<float>( ECurveDataPropertyType.InitialValue, ref m_InitialValue );
		}

		protected override float OnEvaluate( float a_InputUnit )
		{
			return m_InitialValue + Mathf.Pow( a_InputUnit , m_Exponent ) * m_Strength;
		}
	}
}
