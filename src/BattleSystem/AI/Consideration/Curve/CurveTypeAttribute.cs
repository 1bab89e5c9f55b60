/*
 * Marks a CurveBase subclass with the EConsiderationCurveType that CurveFactory registers it under
 * when scanning.
 */
using System;
using DalreDex.StaticData;

namespace DalreDex.BattleSystem.AI.Consideration.Curve
{
	[AttributeUsage( AttributeTargets.Class )]
	public sealed class CurveTypeAttribute : Attribute
	{
		public CurveTypeAttribute( EConsiderationCurveType a_CurveType )
		{
			CurveType = a_CurveType;
		}

		public EConsiderationCurveType CurveType { get; private set; }
	}
}
