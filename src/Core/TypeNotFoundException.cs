/*
 * An exception carrying the full name of a type that could not be resolved, as thrown when reading
 * a serialized Type.
 */
using System;
using DalreDex.Core;

namespace DalreDex.Core
{
    public class TypeNotFoundException : Exception
    {
        public TypeNotFoundException(string a_TypeFullName) : base( "Exception: Could not find type with name " + a_TypeFullName)
        {
        }
    }
}
