/*
 * Reflection helpers. One lists the types that carry a given attribute, along with that attribute
 * instance, searching either the calling assembly or every loaded assembly. The other finds a type
 * by full name across every loaded assembly, returning the first match.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using DalreDex.Core;


namespace DalreDex.Utility
{


	public static class AssemblyUtilities
	{
		//*****************************
		/// <summary>Searches only the calling assembly.</summary>
		public static Pair<Type, ATTRIBUTE_TYPE>[]		GetAllClassesWithAttribute<ATTRIBUTE_TYPE>()
		{
			return GetAllClassesWithAttribute<ATTRIBUTE_TYPE>( false );
		}

		//*****************************
		/// <returns>First: found type, Second: attribute</returns>
		public static Pair<Type, ATTRIBUTE_TYPE>[]		GetAllClassesWithAttribute<ATTRIBUTE_TYPE>( bool a_SearchAllLoadedAssemblies )
		{   
			List<Pair<Type, ATTRIBUTE_TYPE>> l_FoundTypeList	= new List<Pair<Type, ATTRIBUTE_TYPE>>();

			Assembly[] l_AssemblyList	= null;
			if( a_SearchAllLoadedAssemblies )
			{
				l_AssemblyList			= AppDomain.CurrentDomain.GetAssemblies();
			}
			else
			{
				// The single assembly searched is whatever Assembly.GetCallingAssembly returns in
				// this method.
				l_AssemblyList			= new Assembly[]{ Assembly.GetCallingAssembly()  };
			}

			foreach( Assembly l_Assembly in l_AssemblyList )
			{
				// GetTypes returns every type in the assembly, including nested and non-public
				// ones.
				Type[] l_TypeList	= l_Assembly.GetTypes();
				foreach ( Type l_Type in l_TypeList  )
				{
					// With inherit set to false, an attribute declared only on a base class does
					// not match the derived type.
					object[] l_Attributes	= l_Type.GetCustomAttributes( typeof( ATTRIBUTE_TYPE ), false );
					if( l_Attributes.Length > 0 )
					{
						// A type must carry the attribute at most once; only the first instance is
						// stored.
						Assert.Check( l_Attributes.Length == 1, "GetAllClassesWithAttribute does not support attributes that are defined multiple times" );
						l_FoundTypeList.Add(  new Pair<Type, ATTRIBUTE_TYPE>(l_Type, (ATTRIBUTE_TYPE)l_Attributes[0] )  );
					}
				}
			}

			return l_FoundTypeList.ToArray();
		}

		//*****************************
		public static Type	FindType( string a_FullName )
		{
			return FindType( a_FullName, false, false );
		}

		public static Type	FindType( string a_FullName, bool a_ThrowOnError, bool a_IgnoreCase )
		{
			Type l_FoundType					= null;
			Assembly[]	l_LoadedAssemblyList	= AppDomain.CurrentDomain.GetAssemblies();
			foreach( Assembly l_Assembly in l_LoadedAssemblyList  )
			{
				// Assemblies are tried in the order GetAssemblies returns them, and the first one
				// containing the name wins.
				l_FoundType						= l_Assembly.GetType( a_FullName, false, a_IgnoreCase );
				if( l_FoundType != null )
				{
					break;
				}
			}

			// A type that is not found returns null unless a_ThrowOnError is set.
			if( l_FoundType == null && a_ThrowOnError )
			{
				throw new TypeLoadException( "Could not find type " + a_FullName );
			}

			return l_FoundType;
		}

	}
}
