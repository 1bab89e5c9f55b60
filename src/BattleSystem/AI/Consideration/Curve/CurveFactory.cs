/*
 * Builds curves from static data. The static initializer creates the factory once: it scans for
 * classes carrying CurveTypeAttribute, asserts each one derives from CurveBase, and registers it
 * under its curve type.
 */
using System;
using DalreDex.StaticData;
using DalreDex.Core.Factory;
using DalreDex.Utility;

namespace DalreDex.BattleSystem.AI.Consideration.Curve
{
	public static class CurveFactory
	{
		private static GenericTypeFactory<EConsiderationCurveType, CurveBase> ms_Factory = CreateFactory();

		private static GenericTypeFactory<EConsiderationCurveType, CurveBase> CreateFactory(  )
		{
			GenericTypeFactory<EConsiderationCurveType, CurveBase> factory = new GenericTypeFactory<EConsiderationCurveType, CurveBase>();

			Core.Pair<Type, CurveTypeAttribute>[] allClassesWithAttribute = AssemblyUtilities.GetAllClassesWithAttribute<CurveTypeAttribute>( false );

			foreach( Core.Pair<Type, CurveTypeAttribute> curPair in allClassesWithAttribute )
			{
				Core.Assert.Check( typeof(CurveBase).IsAssignableFrom( curPair.First ) , "ConsiderationCurve must derive from CurveBase" );

				factory.RegisterType( curPair.Second.CurveType , curPair.First );
			}

			return factory;
		}

		public static CurveBase CreateFromStaticData( AIConsiderationCurveData a_CurveData )
		{
			// The CurveType property chooses the class, and the same data then configures it. The
			// curve is therefore fully initialized before it is returned, and callers never see an
			// unconfigured instance.
			CurveBase curve = ms_Factory.Construct( a_CurveData.GetValue<EConsiderationCurveType>( ECurveDataPropertyType.CurveType ) );

			curve.InitializeFromStaticData( a_CurveData );

			return curve;
		}
	}

}
