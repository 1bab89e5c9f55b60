using System;
using DalreDex.Core;
using DalreDex.StaticData;
using DalreDex.BattleSystem.Unit;

namespace DalreDex.BattleSystem.TargetFilter
{
	/// <summary>
	/// Class managing a collection of target filters
	/// </summary>
	public class TargetFilterCollection
	{
		/// <summary>
		/// Stays null until Initialize or AddTargetFilter runs. Evaluate dereferences it, so one of
		/// them must run first.
		/// </summary>
		private TargetFilterBase[] m_TargetFilterList;

		/// <summary>
		/// Constructs a new targetfilter collection
		/// </summary>
		public TargetFilterCollection()
		{
		}

		/// <summary>
		/// Initializes this collection with the given static data objects
		/// </summary>
		public void Initialize(BattleTargetFilterData[] a_TargetFilterData)
		{
			int filtercount = a_TargetFilterData.Length;
			// Replaces any filters added earlier.
			m_TargetFilterList = new TargetFilterBase[filtercount];
			
			for(int i = 0; i < filtercount; i++)
			{
				m_TargetFilterList[i] = TargetFilterFactory.CreateFromStaticData(a_TargetFilterData[i]);
			}
		}

		/// <summary>
		/// Adds a new target filter to this collection
		/// </summary>
		public void AddTargetFilter(TargetFilterBase a_TargetFilter)
		{
			if(m_TargetFilterList == null)
			{
				m_TargetFilterList = new TargetFilterBase[1];
			}
			else
			{
				// Grows the array by one on each add.
				Array.Resize<TargetFilterBase>(ref m_TargetFilterList, m_TargetFilterList.Length + 1);
			}
			
			m_TargetFilterList[m_TargetFilterList.Length - 1] = a_TargetFilter;
		}
		
		/// <summary>
		/// Applies every target filter stored in this collection:
		/// - Copies target entries which passed all filter checks into a new list
		/// - Returns that new target list as result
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
		/// Evaluates all filters on the given target entry
		/// </summary>
		public bool Evaluate(TargetFilterContext a_Context, TargetEntry a_Entry)
		{
			// With zero filters, every entry passes.
			bool returnvalue = true;
			
			for(int i = 0; i < m_TargetFilterList.Length; i++)
			{
				// AND of all filters. Once the result is false, && skips evaluating the remaining
				// filters.
				returnvalue = returnvalue && m_TargetFilterList[i].Evaluate(a_Context, a_Entry);
			}
			
			return returnvalue;
		}
	}
}
