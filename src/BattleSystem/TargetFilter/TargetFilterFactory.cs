/*
 * Builds target filters from static data: classes marked with TargetFilterTypeAttribute are
 * registered once under their filter type in a shared factory, and each request constructs a
 * filter of the asked type, then initializes it from the same data.
 */
using DalreDex.Core;
using DalreDex.Core.Factory;
using DalreDex.StaticData;
using DalreDex.Utility;
using System;


namespace DalreDex.BattleSystem.TargetFilter
{
	/// <summary>
	/// Class which constructs target filters
	/// </summary>
	public class TargetFilterFactory
	{
		/// <summary>
		/// Generic factory constructor
		/// </summary>
		private static GenericTypeFactory<ETargetFilterType, TargetFilterBase> CreateFactory()
		{
			GenericTypeFactory<ETargetFilterType, TargetFilterBase> factory = new GenericTypeFactory<ETargetFilterType, TargetFilterBase>();

			Pair<Type, TargetFilterTypeAttribute>[] classlist = AssemblyUtilities.GetAllClassesWithAttribute<TargetFilterTypeAttribute>(false);
			foreach(Pair<Type, TargetFilterTypeAttribute> cp in classlist)
			{
				Assert.Check(typeof(TargetFilterBase).IsAssignableFrom(cp.First), "TargetFilter must derive from TargetFilterBase");
				factory.RegisterType(cp.Second.FilterType, cp.First);
			}

			return factory;
		}

		/// <summary>
		/// Static initializer, so the attribute scan and registration run once, before the class is
		/// first used.
		/// </summary>
		private static GenericTypeFactory<ETargetFilterType, TargetFilterBase> ms_Factory = CreateFactory();


		/// <summary>
		/// Creates a target filter with the specified data
		/// </summary>
		public static TargetFilterBase CreateFromStaticData(BattleTargetFilterData a_Data)
		{
			TargetFilterBase ret = ms_Factory.Construct(a_Data.FilterType);
			// Constructed filters start uninitialized, so this sets the invert flag and passes the
			// filter string to the filter's OnInitialize.
			ret.Initialize(a_Data);
			return ret;
		}

	}
}
