/*
 * Scores an ability by how fast it casts compared with every ability the unit has. The fastest
 * maps to 1 and the slowest to 0 before the curve is applied, and the multiplier is always 1.
 */
using DalreDex.BattleSystem.BattleAbility;
using DalreDex.StaticData;

namespace DalreDex.BattleSystem.AI.Consideration
{
	[ConsiderationType ( EConsiderationType.AbilityCastTime )]
	public class ConsiderationAbilityCastTime : ConsiderationBase
	{
		protected override bool RequiresCurve { get { return true; } }
		public override bool MultiplierOnly { get { return false; } }


		/// <summary>
		/// Ranks this ability's cast time among all the unit's abilities. Example: casts 1 and 3,
		/// this ability 1, gives 1 - (1-1)/(3-1) = 1.
		/// </summary>
		public override ConsiderationResult Evaluate ( DecisionContext a_Context )
		{
			// Seeded so that the first ability's cast time replaces both bounds.
			float minCastTime = 1e+25f;
			float maxCastTime = 0.0f;
			foreach ( BattleAbilityBase curAbility in a_Context.SourceUnit.Abilities.GetAbilities() )
			{
				float thisCastTime = curAbility.StaticData.CastTime;
				if ( thisCastTime > maxCastTime )
				{
					maxCastTime = thisCastTime;
				}
				if ( thisCastTime < minCastTime )
				{
					minCastTime = thisCastTime;
				}
			}

			// When every ability shares one cast time, the range is zero, so the ability scores 1
			// rather than dividing by zero.
			float castTimeUnit = 1.0f;
			if ( minCastTime != maxCastTime )
			{
				castTimeUnit = 1.0f - ( ( a_Context.Ability.StaticData.CastTime - minCastTime ) / ( maxCastTime - minCastTime ) );
			}

			return new ConsiderationResult ( ValueCurve.Evaluate( castTimeUnit ), 1.0f );
		}
	}
}
