/*
 * Registers each class tagged with a ConsiderationType attribute under that type, once, when the
 * static field is initialised. It asserts that each registered class derives from
 * ConsiderationBase. CreateFromStaticData reads the data keyed by the ID enum's name and
 * constructs the registered class. It then calls InitializeFromStaticData, which sets up the
 * curve, before returning the consideration to callers such as ActionConsiderationCollection.
 */
using System;
using DalreDex.Core;
using DalreDex.Core.Factory;
using DalreDex.StaticData;
using DalreDex.Utility;


namespace DalreDex.BattleSystem.AI.Consideration
{
	public static class ConsiderationFactory
	{
		private static GenericTypeFactory<EConsiderationType, ConsiderationBase> ms_Factory = CreateFactory();


		private static GenericTypeFactory<EConsiderationType, ConsiderationBase> CreateFactory ()
		{
			GenericTypeFactory<EConsiderationType, ConsiderationBase> factory = new GenericTypeFactory<EConsiderationType, ConsiderationBase>();
			Pair<Type, ConsiderationTypeAttribute>[] types = AssemblyUtilities.GetAllClassesWithAttribute<ConsiderationTypeAttribute>();
			foreach ( Pair<Type, ConsiderationTypeAttribute> curPair in types )
			{
				Assert.Check( typeof( ConsiderationBase ).IsAssignableFrom ( curPair.First ),  "BattleUtilityEffect must derive from ConsiderationBase" );
				factory.RegisterType ( curPair.Second.ConsiderationType, curPair.First );
			}
			return factory;
		}


		public static ConsiderationBase CreateFromStaticData ( EAIConsiderationID a_ConsiderationID )
		{
			AIConsiderationData data = StaticDataManager.GetData<AIConsiderationData> ( a_ConsiderationID.ToString() );
			ConsiderationBase consideration = ms_Factory.Construct ( data.ConsiderationType );
			consideration.InitializeFromStaticData ( data );

			return consideration;
		}
	}
}
