/*
 * Scores an ability by how fast its projectile covers the hex distance to the target, compared
 * with the unit's slowest projectile ability. Example: distance 6, this speed 3 (time 2), slowest
 * speed 1 (time 6). That gives 1 − 2/6 ≈ 0.67, which is clamped to 0–1 and curved. The multiplier
 * is 1.
 */
using DalreDex.BattleSystem.Grid;
using DalreDex.BattleSystem.BattleAbility;
using DalreDex.StaticData;
using UnityEngine;

namespace DalreDex.BattleSystem.AI.Consideration
{
	[ConsiderationType ( EConsiderationType.AbilityProjectileTravelTime )]
	public class ConsiderationAbilityProjectileTravelTime : ConsiderationBase
	{
		protected override bool RequiresCurve { get { return true; } }
		public override bool MultiplierOnly { get { return false; } }


		public override ConsiderationResult Evaluate ( DecisionContext a_Context )
		{
			float distance = HexGrid.GetHexDistance( a_Context.SourceUnit.GridPosition, a_Context.Target.TargetGridCoordinate );

			// get the slowest projectile ability
			float maxTravelTime = 0.0f;
			foreach ( BattleAbilityBase curAbility in a_Context.SourceUnit.Abilities.GetAbilities() )
			{
				if ( curAbility.StaticData.Projectile != null )
				{
					float travelTime = distance / curAbility.StaticData.Projectile.Speed;
					if ( travelTime > maxTravelTime )
					{
						maxTravelTime = travelTime;
					}
				}
			}

			float result = 1.0f;
			// With no projectile abilities, or zero distance, the maximum stays 0 and the score
			// stays 1.
			if ( maxTravelTime > 0.0f )
			{
				result -= ( ( distance / a_Context.Ability.StaticData.Projectile.Speed ) / maxTravelTime );
			}

			return new ConsiderationResult ( ValueCurve.Evaluate( Mathf.Clamp01( result ) ), 1.0f );
		}
	}
}
