/*
 * Builds one entry per consideration record, each pairing a consideration, a strength and a
 * condition. It then scores an action by taking the strength-weighted mean of the base priorities
 * and multiplying it by the product of every multiplier. An entry whose condition fails is skipped
 * entirely. A multiplier-only consideration adds only to the product, never to the mean.
 */
using System;

using DalreDex.BattleSystem.AI.Consideration;
using DalreDex.BattleSystem.AI.Consideration.Condition;
using DalreDex.StaticData;

namespace DalreDex.BattleSystem.AI.Action
{
	public class ActionConsiderationCollection
	{
		private ConsiderationEntry[] m_ConsiderationList;


		private class ConsiderationEntry
		{
			public ConsiderationBase Consideration { get; set; }
			public float ConsiderationStrength { get; set; }
			public ConditionBase Condition { get; set; }
		}


		public ActionConsiderationCollection(AIActionData.ConsiderationData[] a_ConsiderationData)
		{
			int dataCount = a_ConsiderationData.Length;
			m_ConsiderationList = new ConsiderationEntry[dataCount];

			for ( int i = 0; i < dataCount; ++i )
			{
				ConsiderationEntry entry = new ConsiderationEntry();
				entry.Consideration = ConsiderationFactory.CreateFromStaticData( a_ConsiderationData[i].ConsiderationID );
				entry.ConsiderationStrength = a_ConsiderationData[i].ConsiderationStrength;
				entry.Condition = ConditionFactory.Construct( a_ConsiderationData[i].Condition );

				m_ConsiderationList[i] = entry;
			}
		}
		

		/// <summary>
		/// Example: entry A (strength 2, base 0.5, multiplier 1) and multiplier-only entry B
		/// (multiplier 0.5). The sum is 1.0 and the total strength is 2, so the mean is 0.5. The
		/// result is 0.5 × 0.5 = 0.25. With no conditions passing, the result is 0.
		/// </summary>
		public float EvaluateConsiderations ( DecisionContext a_Context )
		{
			float resultSum = 0.0f;
			float totalConsiderationStrength = 0.0f;
			float multiplier = 1.0f;

			foreach ( ConsiderationEntry entry in m_ConsiderationList )
			{
				if ( entry.Condition.Evaluate ( a_Context ) )
				{
					ConsiderationResult result = entry.Consideration.Evaluate ( a_Context );

					if ( !entry.Consideration.MultiplierOnly )
					{
						resultSum += result.BasePriority * entry.ConsiderationStrength;
						totalConsiderationStrength += entry.ConsiderationStrength;
					}
					multiplier *= result.PriorityMultiplier;
				}
			}

			// If no weighted entry passes, there is no mean to take and the priority is zero.
			if ( totalConsiderationStrength == 0.0f )
				return 0.0f;
			return ( resultSum / totalConsiderationStrength ) * multiplier;
		}
	}
}
