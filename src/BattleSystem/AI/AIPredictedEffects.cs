/*
 * Builds a map from grid tile to the effects expected to land there and how long until each lands.
 * The constructor walks every battle entity: units contribute through their current order, and
 * projectiles still in flight contribute their ability's effects at their target tile. Each tile
 * holds EffectEntry values with a delay, the raw effect numbers and the filters that decide which
 * units they touch. FindTileEntry is the only public lookup. The map is filled only in the
 * constructor, so it is a snapshot of the battle at that moment.
 */
using System.Collections.Generic;
using DalreDex.Core;
using DalreDex.BattleSystem.BattleAbility;
using DalreDex.BattleSystem.BattleAbility.Effect;
using DalreDex.BattleSystem.Grid;
using DalreDex.BattleSystem.Pathing;
using DalreDex.BattleSystem.TargetFilter;
using DalreDex.BattleSystem.Unit;
using UnityEngine;

namespace DalreDex.BattleSystem.AI
{
	public class AIPredictedEffects
	{
		/// <summary>
		/// Entries are only appended, so a tile reached by several sources keeps all of their
		/// effects in the order they were added.
		/// </summary>
		public class TileEntry
		{
			private readonly List< EffectEntry > m_EffectEntryList							= new List< EffectEntry >();

			public TileEntry( AxialCoordinate a_Coordinate )
			{
				Coordinate																	= a_Coordinate;
			}

			public AxialCoordinate Coordinate                       						{ get; private set; }

			public void AddEffectEntry( EffectEntry a_EffectEntry )
			{
				m_EffectEntryList.Add( a_EffectEntry );
			}

			public IEnumerable< EffectEntry > GetEffectEntries()
			{
				return m_EffectEntryList;
			}
		}

		public class EffectEntry
		{
			public EffectEntry( float a_TimeToEffect, RawAbilityEffect a_RawEffects, TargetFilterCollection a_TargetFilters )
			{
				TimeToEffect	= a_TimeToEffect;
				RawEffects		= a_RawEffects;
				TargetFilters	= a_TargetFilters;
			}

			public float TimeToEffect														{ get; private set; }

			public RawAbilityEffect RawEffects												{ get; private set; }

			public TargetFilterCollection TargetFilters										{ get; private set; }

			/// <summary>
			/// A null filter collection counts as matching every target.
			/// </summary>
			public bool EvaluateTarget( TargetFilterContext a_Context, TargetEntry a_TargetEntry )
			{
				return TargetFilters == null || TargetFilters.Evaluate( a_Context, a_TargetEntry );
			}
		}

		/// <summary>
		/// GetOrCreateTileEntry keeps exactly one TileEntry per coordinate in this map.
		/// </summary>
		private readonly Dictionary< AxialCoordinate, TileEntry > m_TileEntries				= new Dictionary< AxialCoordinate, AIPredictedEffects.TileEntry >();

		public AIPredictedEffects( BattleEntityManager a_EntityManager )
		{
			CreatePredictedEffectList( a_EntityManager );
		}

		private void		CreatePredictedEffectList( BattleEntityManager a_EntityManager )
		{
			foreach( BattleEntity entity in a_EntityManager.GetEntities() )
			{
				if( entity is BattleUnit )
				{
					AddEntriesForBattleUnit( (BattleUnit) entity );
				}
				else if( entity is BattleAbilityInstanceProjectile )
				{
					AddEntriesForProjectileInstance( (BattleAbilityInstanceProjectile) entity );
				}
			}
		}

		private void		AddEntriesForBattleUnit( BattleUnit a_Unit )
		{
			// Units without an active order add nothing, and only the current order is read.
			if( a_Unit.OrderManager.HasActiveOrder() )
			{
				Unit.OrderHandler.OrderHandlerBase order	= a_Unit.OrderManager.GetCurrentOrder();

				switch( order.OrderHandlerType )
				{
					case Unit.OrderHandler.EOrderHandlerType.AttackMove:
					{
						// An attack-move is predicted as a hit worth the unit's attack value on
						// the last tile of its path, landing when the unit reaches that tile and
						// filtered by the enemy faction relation.
						float timeToEffect					= a_Unit.MovementComponent.CalculateTimeToEndOfPath();
						TilePathChain pathChain				= a_Unit.MovementComponent.GetCurrentPath();
						TilePathNode targetNode				= pathChain.GetNode( pathChain.GetEnd() );

						RawAbilityEffect effect				= new RawAbilityEffect();
						effect.Damage						+= a_Unit.Statistics.GetAttack();

						GetOrCreateTileEntry( targetNode.GridCoordinates ).AddEffectEntry( new EffectEntry( timeToEffect, effect, GetEnemyOnlyTargetFilter() ) );
						break;
					}
					case Unit.OrderHandler.EOrderHandlerType.DefendMove:
					{
						// Defend-moves are treated as putting no effect on any tile.
						break;
					}
					case Unit.OrderHandler.EOrderHandlerType.CastAbility:
					{
						Unit.OrderHandler.OrderHandlerCastAbility orderHandlerCastAbility	= (Unit.OrderHandler.OrderHandlerCastAbility) order;
						Unit.Orders.OrderCastAbility orderCastAbility						= orderHandlerCastAbility.GetOrderMessage();
						// Timing starts from the remaining cast time and the caster's current
						// world position; AddEntriesForAbility adds any projectile flight on top.
						AddEntriesForAbility( orderHandlerCastAbility.GetRealSimulationTimeUntilCastingDone(), a_Unit.transform.position, orderCastAbility.Target, orderCastAbility.Ability );
						break;
					}
					default:
					{
						Assert.Fail( "Unable to create predicted effect list. Unknown order type of " + order.OrderHandlerType );
						break;
					}
				}
			}
		}

		private void		AddEntriesForAbility( float a_TimeToEffect, Vector3 a_SourcePosition, Vector3 a_Target, BattleAbilityBase a_Ability )
		{
			// A cast lands on its target tile when it ends; a projectile only after its flight from
			// the caster to the target, at its speed.
			if( a_Ability.StaticData.Projectile != null )
			{
				// Example: a target 12 world units away and a projectile speed of 4 add 3 to the
				// remaining cast time.
				a_TimeToEffect				+= ( a_Target - a_SourcePosition ).magnitude / a_Ability.StaticData.Projectile.Speed;
			}

			HexGrid grid					= MonoSingleton< BattleManager >.GetInstance().Grid;

			TileEntry targetEntry			= GetOrCreateTileEntry( grid.GetGridPositionForWorldPosition( a_Target ) );
			AddEffectEntriesForAbility( a_TimeToEffect, targetEntry, a_Ability );
		}

		private void		AddEntriesForProjectileInstance( BattleAbilityInstanceProjectile a_Projectile )
		{
			float timeUntilTargetHit	= a_Projectile.GetTimeUntilTargetHit();
			// Projectiles with no time left before their hit are skipped.
			if( timeUntilTargetHit > 0.0f )
			{
				HexGrid grid			= MonoSingleton< BattleManager >.GetInstance().Grid;

				TileEntry targetEntry	= GetOrCreateTileEntry( grid.GetGridPositionForWorldPosition( a_Projectile.Target ) );
				AddEffectEntriesForAbility( timeUntilTargetHit, targetEntry, a_Projectile.AbilityType );
			}
		}

		private void		AddEffectEntriesForAbility( float a_Delay, TileEntry a_Entry, BattleAbilityBase a_Ability )
		{
			// Each ability effect becomes its own entry with its own target filters, all sharing
			// the same delay and tile; the effect writes its numbers into a fresh
			// RawAbilityEffect.
			foreach( EffectBase effect in a_Ability.GetAbilityEffects() )
			{
				RawAbilityEffect rawAbilityEffect	= new RawAbilityEffect();
				effect.ApplyRawEffects( rawAbilityEffect );

				a_Entry.AddEffectEntry( new EffectEntry( a_Delay, rawAbilityEffect, effect.TargetFilterCollection ) );
			}
		}

		private TileEntry	GetOrCreateTileEntry( AxialCoordinate a_Coordinate )
		{
			TileEntry entry	= FindTileEntry( a_Coordinate );
			if( entry == null )
			{
				entry		= new TileEntry( a_Coordinate );
				m_TileEntries.Add( a_Coordinate, entry );
			}

			return entry;
		}

		/// <summary>
		/// Returns null for a tile with nothing predicted.
		/// </summary>
		public TileEntry	FindTileEntry( AxialCoordinate a_Coordinate )
		{
			TileEntry entry	= null;
			m_TileEntries.TryGetValue( a_Coordinate, out entry );

			return entry;
		}

		private TargetFilterCollection	GetEnemyOnlyTargetFilter()
		{
			// A new collection is built on each call, so no two entries share a filter instance.
			TargetFilterCollection filterCollection	= new TargetFilterCollection();
			filterCollection.AddTargetFilter( new TargetFilterFactionRelation( Faction.EFactionRelation.Enemy, false ) );

			return filterCollection;
		}
	}
}
