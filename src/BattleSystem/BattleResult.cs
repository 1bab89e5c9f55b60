/*
 * Battle outcome; it starts as Loss until something sets it to Victory.
 */
namespace DalreDex.BattleSystem
{
	public class BattleResult
	{
		public enum EResult
		{
			Victory,
			Loss
		}

		public BattleResult()
		{
			Result = EResult.Loss;
		}

		public EResult Result
		{
			get;
			set;
		}
	}
}
