using System;
using DalreDex.StaticData;

namespace DalreDex.BattleSystem.TargetFilter
{
	/// <summary>
	/// Base class for target filters
	/// </summary>
	public abstract class TargetFilterBase
	{
		/// <summary>
		/// False unless set by a constructor or by Initialize.
		/// </summary>
		private bool m_InvertResult;
		
		/// <summary>
		/// Constructs a new target filter
		/// </summary>
		public TargetFilterBase()
		{
		}
		
		/// <summary>
		/// Constructs a new target filter, await optional initialization call
		/// </summary>
		public TargetFilterBase(bool a_InvertResult)
		{
			m_InvertResult = a_InvertResult;
		}

		/// <summary>
		/// Perfoms per-filter initialization logic
		/// </summary>
		protected abstract void OnInitialize(string a_Filter);
		
		/// <summary>
		/// Evaluates each target
		/// </summary>
		protected abstract bool OnEvaluate(TargetFilterContext a_Context, TargetEntry a_TargetEntry);

		/// <summary>
		/// Initializes the target filter
		/// </summary>
		public void Initialize(BattleTargetFilterData a_Data)
		{
			// Static data overrides any inversion passed to the constructor.
			m_InvertResult = a_Data.Invert;
			OnInitialize(a_Data.Filter);
		}
		
		/// <summary>
		/// Filters all elements in the input list and copies the result in a new target list as result
		/// </summary>
		public TargetList FilterTargets(TargetFilterContext a_Context, TargetList a_InputList)
		{
			TargetList output = new TargetList();

			foreach(TargetEntry inputentry in a_InputList)
			{
				if(Evaluate(a_Context, inputentry))
				{
					output.AddTarget(inputentry);
				}
			}

			return output;
		}
		
		/// <summary>
		/// Evaluates the specified target entry
		/// </summary>
		public bool Evaluate(TargetFilterContext a_Context, TargetEntry a_TargetEntry)
		{
			bool ret = OnEvaluate(a_Context, a_TargetEntry);
			
			// Inversion applies to every result, including null-unit entries that OnEvaluate
			// rejects.
			return m_InvertResult ? !ret : ret;
		}
		
	}
}
