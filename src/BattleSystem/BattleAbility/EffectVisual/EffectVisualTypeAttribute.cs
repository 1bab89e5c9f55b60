/*
 * Class-only attribute that tags a class with one EEffectVisualType, set in the constructor and
 * read by EffectVisualFactory.
 */
namespace DalreDex.BattleSystem.BattleAbility.EffectVisual
{
	using System;

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class EffectVisualTypeAttribute : Attribute
	{
		public EffectVisualTypeAttribute(EEffectVisualType a_VisualType)
		{
			VisualType = a_VisualType;
		}

		public EEffectVisualType VisualType { get; private set; }
	}
}
