/*
 * Maps input 0 to MinValue and input 1 to MaxValue on a straight line. For example, with Min 0.2
 * and Max 0.8, input 0.25 gives 0.35. A Min above Max makes the line fall.
 */
using DalreDex.Core;
using DalreDex.StaticData;
using UnityEngine;

namespace DalreDex.BattleSystem.AI.Consideration.Curve
{
	[CurveType( EConsiderationCurveType.Linear )]
	public class CurveLinear : CurveBase
	{
		private float m_MinValue = 0.0f;
		private float m_MaxValue = 1.0f;

		protected override void OnInitialize( AIConsiderationCurveData a_Data )
		{
			a_Data.TryGetValue<float>(ECurveDataPropertyType.MinValue, ref m_MinValue);
			a_Data.TryGetValue<float>(ECurveDataPropertyType.MaxValue, ref m_MaxValue);
		}

		protected override float OnEvaluate( float a_InputUnit )
		{
			return a_InputUnit * ( m_MaxValue - m_MinValue ) + m_MinValue;
		}
	}
}
