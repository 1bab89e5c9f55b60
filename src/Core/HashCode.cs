/*
 * Wraps a 64-bit CRC of a string, or a raw ulong, in a serializable reference type with value
 * equality, so instances can key dictionaries and compare by content; zero serves as the Invalid
 * value.
 */
using System;
using DalreDex.Utility;
using UnityEngine;

namespace DalreDex.Core
{
	[Serializable]
	public class HashCode
	{
		// ==================================================================================================================================================================
		[SerializeField]
		private ulong m_HashCode;
		// ==================================================================================================================================================================
		
		public HashCode() {
			m_HashCode = 0u;
		}
		
		public HashCode(string a_String) {	
			// Equal strings always give equal codes, but different strings can collide, which is
			// why HashCodeDatabase compares the stored values for each code.
			m_HashCode = StringHasher.Crc64(a_String);
		}

		public HashCode(ulong a_HashCode) {
			m_HashCode = a_HashCode;
		}

		public static HashCode Invalid {
			// A new instance is returned on each call, so compare it with == or Equals, not
			// ReferenceEquals.
			get { return new HashCode(0u); }
		}
		
		public ulong Hash {
			get { return m_HashCode; }
		}
		
		// ==================================================================================================================================================================
		
		public override bool Equals(object obj)
    	{
        	if (obj == null) { return false; }
        	if (ReferenceEquals(this, obj)) { return true; }
        	
			HashCode other = obj as HashCode;
			// The cast to object keeps this null test from recursing into the overloaded ==
			// operator.
			if((object)other == null) { return false; }
        	return other.m_HashCode == this.m_HashCode;
    	}
    	
    	public override int GetHashCode()
    	{
        	return m_HashCode.GetHashCode();
    	}
    	
    	public override string ToString ()
		{
			return string.Format ("[HashCode:{0}]", m_HashCode);
		}

		// ==================================================================================================================================================================
    	
    	public static bool operator == (HashCode lhs, HashCode rhs) {
        	// Equals already returns false for a null rhs, so only the case of a null lhs needs
        	// handling below.
        	if((object)lhs != null) return lhs.Equals(rhs);
			// At this point we know lhs is null. If rhs is null then its true else its false
			if((object)rhs == null) return true;			
        	return false;
    	}
    	
    	public static bool operator !=(HashCode lhs, HashCode rhs) {
        	return !(lhs == rhs);
    	}
	}
}
