/*
 * Declares an enum with a single member, AllAreaTiles, which has the value zero.
 */
namespace DalreDex.BattleSystem.BattleAbility.EffectVisual
{
	public enum EEffectVisualType
	{
		AllAreaTiles
	}
}
