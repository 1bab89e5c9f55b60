using System;
using DalreDex.StaticData;

namespace DalreDex.BattleSystem.TargetFilter
{
	/// <summary>
	/// Class which overrides the TargetFilterTypeAttribute to bind your custom class to an existing <see cref="ETargetFilterType"/> enumeration
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class TargetFilterTypeAttribute : Attribute
	{
		/// <summary>
		/// Constructs a new <see cref="TargetFilterTypeAttribute"/>
		/// </summary>
		public TargetFilterTypeAttribute(ETargetFilterType a_TargetFilterType)
		{
			// TargetFilterFactory uses this value to pick the class for a given filter type.
			FilterType = a_TargetFilterType;
		}

		/// <summary>
		/// Gets the filter type for this attribute
		/// </summary>
		public ETargetFilterType FilterType { get; private set; }
	}
}
