/*
 * Declares two plain enums, one with three curve shapes and one with seven curve data property
 * keys, each numbered from zero in the order listed.
 */
namespace DalreDex.BattleSystem.AI
{
	namespace Consideration
	{
		namespace Curve
		{
			public enum EConsiderationCurveType
			{
				Linear,
				Exponential,
				InverseExponential
			}
			
			public enum ECurveDataPropertyType
			{
				AllowValuesOutsideUnitRange,
				CurveType,
				MinValue,
				MaxValue,
				Exponent,
				Strength,
				InitialValue
			}
		}
	}
}
