/*
 * Tags an action class with the EActionType that ActionFactory registers it under; each class
 * allows at most one.
 */
using System;


namespace DalreDex.BattleSystem.AI.Action
{
	[AttributeUsage ( AttributeTargets.Class, AllowMultiple = false )]
	public sealed class ActionTypeAttribute : System.Attribute
	{
		public ActionTypeAttribute ( EActionType a_ActionType )
		{
			ActionType = a_ActionType;
		}

		public EActionType ActionType { get; private set; }
	}
}
