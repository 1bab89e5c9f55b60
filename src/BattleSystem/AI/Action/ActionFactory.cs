/*
 * Maps each action type to the class tagged with a matching ActionType attribute. The assemblies
 * are scanned once, when the static field is first initialised. CreateActionByActionID looks up
 * static data by the action ID, constructs the class registered for that data's ActionType and
 * initialises it from the same data before returning it.
 */
using DalreDex.Core;
using DalreDex.Core.Factory;
using DalreDex.StaticData;
using DalreDex.Utility;


namespace DalreDex.BattleSystem.AI.Action
{
	public static class ActionFactory
	{
		private static GenericTypeFactory<EActionType, ActionBase> ms_Factory = CreateFactory();


		private static GenericTypeFactory<EActionType, ActionBase> CreateFactory ()
		{
			GenericTypeFactory<EActionType, ActionBase> factory = new GenericTypeFactory<EActionType, ActionBase>();
			Pair<System.Type, ActionTypeAttribute>[] types = AssemblyUtilities.GetAllClassesWithAttribute<ActionTypeAttribute>();
			foreach ( Pair<System.Type, ActionTypeAttribute> curPair in types )
			{
				factory.RegisterType ( curPair.Second.ActionType, curPair.First );
			}
			return factory;
		}


		public static ActionBase CreateActionByActionID ( EAIActionID a_ActionID )
		{
			// The static data key is the enum member's name, so a renamed enum member needs a
			// matching data key.
			AIActionData data = StaticDataManager.GetData<AIActionData>( a_ActionID.ToString() );
			ActionBase action = ms_Factory.Construct( data.ActionType );
			action.InitializeFromStaticData( data );

			return action;
		}
	}
}
