/*
 * Mutable generic holder of two values with value equality over both members and a matching hash.
 */
using System;

namespace DalreDex.Core {
	public class Pair<TYPE1, TYPE2> {
		// ===================================================================================================================
		// Properties
		public TYPE1 First { get; set; }
		public TYPE2 Second { get; set; }
		// ===================================================================================================================

		public Pair(TYPE1 a_First, TYPE2 a_Second) {
			First = a_First;
			Second = a_Second;
		}
		
		// ===================================================================================================================

		public override bool Equals(object obj) {
			if(ReferenceEquals(this, obj)) return true;
			
			Pair<TYPE1, TYPE2> other = obj as Pair<TYPE1, TYPE2>;
			// This compares references, because Pair defines no == operator.
			if(other == null) return false;
			
			// object.Equals handles null members: two nulls match, and one null does not.
			if( !object.Equals(this.First, other.First) ||
				!object.Equals(this.Second, other.Second))
				return false;
				
			return true;
		}
	
		public override int GetHashCode() {
			// First and Second are settable, so changing them after the pair is used as a key
			// changes its hash.
			int hash = 17;
			// Null members hash to 0, as Equals handles null members.
			hash = (hash * 23) + (First == null ? 0 : First.GetHashCode()); 
			hash = (hash * 23) + (Second == null ? 0 : Second.GetHashCode()); 
			
			return hash;
		}
	}
}
