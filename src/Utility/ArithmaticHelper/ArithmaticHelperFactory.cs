/*
 * Returns an arithmetic helper for a numeric type parameter. A GenericTypeFactory keyed by Type
 * maps Int32 and float to their helper classes. It is built lazily on the first request, and the
 * result is cast to the typed interface.
 */
using System;
using DalreDex.Core.Factory;


namespace DalreDex.Utility.ArithmaticHelper
{
	public static class ArithmaticHelperFactory
	{
		private static GenericTypeFactory<Type, IArithmaticHelperGeneric> m_TypeFactory	= null;

		//*************************************************************************
		//
		public static IArithmaticHelper<NUMERICTYPE> GetArithmaticHelper<NUMERICTYPE>()
		{
			// Built on first use, then reused by every later call.
			if( m_TypeFactory == null )
			{
				InitializeFactory();
			}

			// Get and initalize helper
			IArithmaticHelperGeneric l_Helper	= m_TypeFactory.Construct( typeof( NUMERICTYPE ) );
			
			// Return as proper type
			return (IArithmaticHelper<NUMERICTYPE>) l_Helper;
		}

		//*************************************************************************
		//
		private static void InitializeFactory()
		{
			m_TypeFactory	= new GenericTypeFactory<Type, IArithmaticHelperGeneric>();
			// Only Int32 and float are registered.
			m_TypeFactory.RegisterType( typeof( Int32 ), typeof( ArithmaticHelperInt32 ) );
			m_TypeFactory.RegisterType( typeof( float ), typeof( ArithmaticHelperFloat ) );
		}

	}
}
