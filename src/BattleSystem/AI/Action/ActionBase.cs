/*
 * Shared base of the AI actions: it turns static data into considerations and target filters,
 * builds candidate targets and scores them. CreateTargetList runs a fixed pipeline: the tiles
 * within range of the unit, then the data's target filters, then per-target prediction, then
 * ExploreAdditionalTargets. Subclasses override those last steps through PredictTarget and
 * ExploreAdditionalTargets, along with the range and the execution.
 */
using DalreDex.Core;
using DalreDex.BattleSystem.BattleAbility;
using DalreDex.BattleSystem.Grid;
using DalreDex.BattleSystem.TargetFilter;
using DalreDex.BattleSystem.Unit;
using DalreDex.StaticData;
using UnityEngine;

namespace DalreDex.BattleSystem.AI.Action
{
	public abstract class ActionBase
	{
		private ActionConsiderationCollection				m_ConsiderationCollection;

		private TargetFilterCollection						m_TargetFilterList;

		public abstract int GetActionRangeInTiles( ActionRangeContext a_Context );

		protected			ActionBase() { }


		/// <summary>
		/// The considerations and filters are assigned only here, so this must run before
		/// CreateTargetList or GetActionPriority.
		/// </summary>
		public void			InitializeFromStaticData( AIActionData a_Data )
		{
			m_ConsiderationCollection						= new ActionConsiderationCollection( a_Data.Considerations );
			m_TargetFilterList								= new TargetFilterCollection();
			m_TargetFilterList.Initialize( a_Data.TargetFilters );
		}

		public TargetList	CreateTargetList( ActionRangeContext a_Context, HexGrid a_HexGrid )
		{
			TargetList list									= TargetList.CreateTargetListForArea( a_HexGrid, a_Context.SourceUnit.GridPosition, GetActionRangeInTiles( a_Context ) );

			TargetFilterContext context						= new TargetFilterContext( a_Context.SourceUnit );
			list											= m_TargetFilterList.FilterTargets( context, list );

			list											= ApplyTargetPrediction( list, a_Context );

			list											= ExploreAdditionalTargets( list, a_Context );

			return list;
		}

		public TargetList	CreatePredictedUnitPositions( ActionRangeContext a_Context, BattleUnitManager a_BattleUnitManager )
		{
			// Uses the same prediction as CreateTargetList, so living units are placed where this
			// action expects them, and units whose prediction fails are dropped.
			TargetList list									= TargetList.CreateTargetListForAllUnits( a_BattleUnitManager );

			TargetFilterAliveUnitsOnly aliveFilter			= new TargetFilterAliveUnitsOnly();
			list											= aliveFilter.FilterTargets( new TargetFilterContext( a_Context.SourceUnit ), list );
			list											= ApplyTargetPrediction( list, a_Context );

			return list;
		}

		public float		GetActionPriority( DecisionContext a_Context )
		{
			// This score is the one the brain later scales by its random factor.
			return	m_ConsiderationCollection.EvaluateConsiderations( a_Context );
		}

		public virtual bool	EvaluateTarget( TargetEntry a_Target, DecisionContext a_Context )
		{
			return true;
		}

		public TargetList	ApplyTargetPrediction( TargetList a_TargetList, ActionRangeContext a_Context )
		{
			TargetList resultList							= new TargetList();

			// Targets without a unit pass through unchanged; unit targets are replaced by their
			// prediction or dropped when PredictTarget returns false, so PredictTarget overrides
			// always receive a non-null unit.
			foreach( TargetEntry target in a_TargetList )
			{
				if( target.TargetUnit != null )
				{
					TargetEntry prediction;
					if( PredictTarget( target, a_Context, out prediction ) == true )
					{
						resultList.AddTarget( prediction );
					}
				}
				else
				{
					resultList.AddTarget( target );
				}
			}

			return resultList;
		}

		public abstract float	ExecuteAction( DecisionContext a_Context );

		public virtual	bool			PredictTarget( TargetEntry a_TargetEntry, ActionRangeContext a_Context, out TargetEntry a_Result )
		{
			a_Result									= a_TargetEntry;
			return true;
		}

		protected bool		PredictTargetUsingPath( TargetEntry a_Target, float a_Time, AxialCoordinate a_SourcePosition, int a_MaxRange, out TargetEntry a_Result )
		{
			bool result						= false;
			a_Result						= null;

			Vector3 predictedTargetPosition	= AIUtilities.PredictPositionUsingPath( a_Target.TargetUnit, a_Time );
			HexGrid grid					= MonoSingleton< BattleManager >.GetInstance().Grid;
			AxialCoordinate predictedCoordinate = grid.GetGridPositionForWorldPosition( predictedTargetPosition );

			// Rejected when the predicted tile is more than a_MaxRange hex steps from
			// a_SourcePosition, leaving a_Result null.
			if( HexGrid.GetHexDistance( predictedCoordinate, a_SourcePosition ) <= a_MaxRange )
			{
				result						= true;
				a_Result					= new TargetEntry( predictedCoordinate, a_Target.TargetUnit );
			}

			return result;
		}

		protected virtual TargetList ExploreAdditionalTargets( TargetList a_TargetList, ActionRangeContext a_Context )
		{
			return a_TargetList;
		}
	}
}
