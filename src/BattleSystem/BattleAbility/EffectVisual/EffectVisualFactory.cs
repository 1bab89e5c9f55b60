/*
 * Specializes the generic attribute-type factory for effect visuals; its one override reads the
 * EEffectVisualType held by an EffectVisualTypeAttribute.
 */
namespace DalreDex.BattleSystem.BattleAbility.EffectVisual
{
	using Core.Factory;

    public class EffectVisualFactory : AttributeTypeFactory<EffectVisualFactory, EffectVisualTypeAttribute, EEffectVisualType, EffectVisualBase>
	{
		#region Protected Functions
		protected override EEffectVisualType GetInputTypeFromAttribute(EffectVisualTypeAttribute a_Attribute)
		{
			return a_Attribute.VisualType;
		}
		#endregion
	}
}
