/*
 * Tags a consideration class with the EConsiderationType it implements. The value is set once in
 * the constructor and is read-only from outside.
 */
using System;
using UnityEngine;

namespace DalreDex.BattleSystem.AI.Consideration
{
	[AttributeUsage( AttributeTargets.Class )]
	public sealed class ConsiderationTypeAttribute : Attribute
	{
		public ConsiderationTypeAttribute( EConsiderationType a_ConsiderationType )
		{
			ConsiderationType = a_ConsiderationType;
		}

		public EConsiderationType ConsiderationType { get; private set; }
	}
}
