using DalreDex.BattleSystem.Grid;
using DalreDex.BattleSystem.Unit;
using UnityEngine;

namespace DalreDex.BattleSystem.BattleAbility
{
	public class BattleAbilityInstanceInstantEffect : BattleAbilityInstance
	{
		/// <summary>
		/// With no projectile, effects land in this call, at the grid tile under the destination.
		/// </summary>
		public void Initialize( BattleAbilityBase a_AbilityType, BattleUnit a_Source, Vector3 a_Destination )
		{
			Initialize( a_AbilityType, a_Source );

			if (a_AbilityType.StaticData.Projectile == null)
			{
				AxialCoordinate gridPosition = Core.MonoSingleton<BattleManager>.GetInstance().Grid.GetGridPositionForWorldPosition(a_Destination);
				ExecuteEffects( gridPosition );
			}
		}

		/// <summary>
		/// Instant instances remove themselves on start, after their effects have already run.
		/// </summary>
		protected override void OnStart(  )
		{
			base.OnStart();

			if( AbilityType.StaticData.Projectile == null)
			{
				DestroyEntity();
			}
		}

		public override void UpdateSimulation( float a_DeltaTime )
		{
			// Do not simulate if this ability has a projectile, since execution and collision logic will be handled in the projectile.
		}
	}
}
