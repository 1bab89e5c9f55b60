/*
 * Lazy singleton that gathers AI evaluation records for debug display, grouped by AIBrains.
 * AddEvaluationData finds or creates the group for a brains and appends one EvaluationDebugData
 * per evaluated action. Each record holds the action, its priority multiplier, the decision
 * context, a per-consideration result list that starts empty, and a ResultPriority and IsExecuted
 * flag that callers set later.
 */
using System;
using System.Collections.Generic;
using DalreDex.BattleSystem.AI.Action;
using DalreDex.BattleSystem.AI.Consideration;
using DalreDex.Core;

namespace DalreDex.BattleSystem.AI
{
	public class EvaluationDebugManager : LazySingleton<EvaluationDebugManager>
	{
		
		public class EvaluationData
		{
			public AIBrains Brains { get; set; }
			public List<EvaluationDebugData> Data { get; set; }
		}

		private List<EvaluationData> m_EvaluationData = new List<EvaluationData>();

		public void AddEvaluationData(AIBrains a_Brains, EvaluationDebugData a_Data )
		{
			EvaluationData evalData = FindEvaluationData( a_Brains );

			if( evalData == null )
			{
				evalData = new EvaluationData();
				
				evalData.Brains = a_Brains;
				evalData.Data = new List<EvaluationDebugData>();

				m_EvaluationData.Add( evalData );
			}

			// The list is re-sorted after every add, highest ResultPriority first. The sort uses
			// each record's value at that moment, so a later change to ResultPriority is only
			// reflected at the next add. List.Sort does not keep equal priorities in insertion
			// order.
			evalData.Data.Add( a_Data );

			// Sort by result priority for display
			evalData.Data.Sort( ( lhs, rhs ) => rhs.ResultPriority.CompareTo( lhs.ResultPriority ) );
		}

		public void ClearEvaluationData(AIBrains a_Brains)
		{
			EvaluationData evalData = FindEvaluationData( a_Brains );

			// Only the records are cleared. The group stays registered, and a brains with no group
			// is ignored.
			if( evalData != null)
			{
				evalData.Data.Clear();
			}
		}

		public IEnumerable<EvaluationData> GetAllEvaluationData()
		{
			// The internal list itself is returned, so callers see later additions. Adding a new
			// group while they enumerate it makes the enumerator throw.
			return m_EvaluationData;
		}

		private EvaluationData FindEvaluationData( AIBrains a_Brains )
		{
			return m_EvaluationData.Find( obj => obj.Brains == a_Brains );
		}
	}

	public class EvaluationDebugData
	{
		public class ConsiderationEvaluationData
		{
			public ConsiderationEvaluationData( ConsiderationBase a_Consideration , ConsiderationResult a_Result , float a_ConsiderationStrength )
			{
				Consideration = a_Consideration;
				Result = a_Result;
				ConsiderationStrength = a_ConsiderationStrength;
			}
			
			public ConsiderationBase Consideration { get; private set; }
			public ConsiderationResult Result { get; private set; }
			public float ConsiderationStrength { get; private set; }
		}

		public EvaluationDebugData( ActionBase a_Action, float a_ActionPriorityMultiplier, DecisionContext a_Context )
		{
			EvaluatingAction = a_Action;
			EvaluatingActionPriorityMultiplier = a_ActionPriorityMultiplier;
			Context = a_Context;
			ConsiderationList = new List<ConsiderationEvaluationData>();
			IsExecuted = false;
		}
		
		public ActionBase EvaluatingAction { get; private set; }
		public float EvaluatingActionPriorityMultiplier { get; private set; }
		public DecisionContext Context { get; private set; }
		public List<ConsiderationEvaluationData> ConsiderationList { get; private set; }
		public float ResultPriority { get; set; }
		public bool IsExecuted { get; set; }
	}

}
