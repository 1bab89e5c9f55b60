/*
 * Base for all considerations. Static-data initialisation builds the value curve first and then
 * calls the subclass's Initialize hook, so the hook can already use ValueCurve. RequiresCurve
 * decides whether static data must define a curve or must omit one. MultiplierOnly tells
 * ActionConsiderationCollection to use only the result's multiplier.
 */
using DalreDex.BattleSystem.AI.Consideration.Curve;
using DalreDex.Core;
using DalreDex.StaticData;


namespace DalreDex.BattleSystem.AI.Consideration
{
	public abstract class ConsiderationBase
	{
		protected abstract bool RequiresCurve { get; }
		public abstract bool MultiplierOnly { get; }
		public CurveBase ValueCurve { get; private set; }


		public void InitializeFromStaticData ( AIConsiderationData a_Data )
		{
			InitializeCurve ( a_Data.CurveData );
			Initialize ( a_Data );
		}

		
		protected virtual void Initialize ( AIConsiderationData a_Data ) {}


		private void InitializeCurve ( AIConsiderationCurveData a_CurveData )
		{
			if ( RequiresCurve )
			{
				Assert.Check ( a_CurveData != null, GetType().ToString() + " Requires curve but no curve defined in static data" );
				ValueCurve = CurveFactory.CreateFromStaticData( a_CurveData );
			}
			else
			{
				Assert.Check( a_CurveData == null, GetType().ToString() + " Has curve definition in static data but type specifies no ValueCurve is required" );
				// Types without a curve keep ValueCurve null, so their Evaluate must not use it.
				ValueCurve = null;
			}
		}

		public abstract ConsiderationResult Evaluate ( DecisionContext a_Context );
	}
}
