/*
 * Singleton that owns every battle subsystem. Create makes the GameObject, and Initialize
 * constructs the managers; BattleEntityManager's constructor reaches back through GetInstance to
 * this signaller, so Initialize runs only after AddComponent. Grid and PathCalculator stay null
 * until SetGrid is called. Destroy shuts the subsystems down in order and then destroys the
 * GameObject.
 */
namespace DalreDex.BattleSystem
{
	using Core;
	using Core.Signal;
	using Grid;
	using Pathing;
	using UnityEngine;
    
    using DalreDex.BattleSystem.Turn;
    using DalreDex.BattleSystem.Unit;

	public class BattleManager : MonoSingleton<BattleManager>
	{
		#region Factory Function
		public static BattleManager Create()
		{
			Assert.Check(MonoSingleton<BattleManager>.HasInstance() == false, "Trying to create a BattleManager while a BattleManager already exists");
			GameObject obj = new GameObject("BattleManager");
			BattleManager instance = obj.AddComponent<BattleManager>();
			instance.Initialize();

			return instance;
		}

		public static void Destroy()
		{
			Assert.Check(MonoSingleton<BattleManager>.HasInstance(), "Trying to destroy BattleManager while there is no BattleManager");
			BattleManager instanceToDestroy = MonoSingleton<BattleManager>.GetInstance();
			instanceToDestroy.DestroyInstance();
			// This call binds to UnityEngine.Object.Destroy(Object), not to this parameterless
			// static Destroy, because it passes an argument.
			Destroy(instanceToDestroy.gameObject);
		}
		#endregion

		#region Public Properties
		public BattleSelectionCursor SelectionManager
		{
			get;
			private set;
		}

		public BattleTurnManager TurnManager
		{
			get;
			private set;
		}

		public BattleUnitManager UnitManager
		{
			get;
			private set;
		}

		public BattleEntityManager EntityManager
		{
			get;
			private set;
		}

		public HexGrid Grid
		{
			get;
			private set;
		}

		public TilePathCalculator PathCalculator
		{
			get;
			private set;
		}

		public BattleDamageTextManager DamageTextManager
		{
			get;
			private set;
		}

		public MultiMessageSignaller BattleMessageSignaller
		{
			get
			{
				return m_MessageSignaller;
			}
		}
		#endregion

		#region Private Functions
		private void Initialize()
		{
			SelectionManager = new BattleSelectionCursor();
			TurnManager = new BattleTurnManager(this);
			UnitManager = new BattleUnitManager();
			EntityManager = new BattleEntityManager();
			DamageTextManager = new BattleDamageTextManager();
			Grid = null;
			PathCalculator = null;
		}

		private void DestroyInstance()
		{
			TurnManager.DestroyTurnManager();
			UnitManager.Destroy();
			EntityManager.Destroy();
			// Grid is dereferenced without a check, so SetGrid must have been called before
			// BattleManager.Destroy.
			Grid.DestroyGrid();
			DamageTextManager.Destroy();

			PathCalculator = null;
			Grid = null;
			DamageTextManager = null;
			UnitManager = null;
			EntityManager = null;
			TurnManager = null;
			SelectionManager = null;
		}
		#endregion

		#region Public Functions
		public void SetGrid(HexGrid a_Grid)
		{
			Assert.Check(a_Grid != null, "Grid cannot be null");
			Grid = a_Grid;
			// Each new grid gets a fresh path calculator, so the calculator never refers to a grid
			// that has been replaced.
			PathCalculator = new TilePathCalculator(a_Grid);
		}
		#endregion

		#region Unity Functions
		private void OnDrawGizmos()
		{
			// SelectionManager is null before Initialize and after DestroyInstance, but Unity can
			// still call OnDrawGizmos at those times.
			if (SelectionManager != null)
			{
				SelectionManager.OnDrawGizmos();
			}
		}
		#endregion

		#region Private Data
		private MultiMessageSignaller m_MessageSignaller = new MultiMessageSignaller();
		#endregion
	}
}
