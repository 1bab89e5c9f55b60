/*
 * Holds the acting unit and the ability whose range is being asked for; both are set once in the
 * constructor.
 */
using DalreDex.BattleSystem.BattleAbility;
using DalreDex.BattleSystem.Unit;


namespace DalreDex.BattleSystem.AI.Action
{
	public class ActionRangeContext
	{
		public BattleUnit SourceUnit { get; private set; }
		public BattleAbilityBase Ability { get; private set; }

		
		public ActionRangeContext ( BattleUnit a_SourceUnit, BattleAbilityBase a_Ability )
		{
			SourceUnit = a_SourceUnit;
			Ability = a_Ability;
		}
	}
}
