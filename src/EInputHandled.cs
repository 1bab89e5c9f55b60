/*
 * Declares a two-value enum with Yes at zero and No at one, so a default-initialized value is Yes.
 */
using UnityEngine;

namespace DalreDex
{
	public enum EInputHandled
	{
		Yes,
		No
	}
}
