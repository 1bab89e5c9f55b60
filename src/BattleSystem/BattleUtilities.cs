/*
 * Simulation delta divided by frame delta: 0.008 over 0.016 gives 0.5.
 */
namespace DalreDex.BattleSystem
{
	using UnityEngine;

	public static class BattleUtilities
	{
		public static float GetTimeSpeedUnit(float a_DeltaTime)
		{
			return a_DeltaTime / Time.deltaTime;
		}
	}
}
