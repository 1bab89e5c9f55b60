using DalreDex.BattleSystem.Faction;
using DalreDex.BattleSystem.Unit;
using DalreDex.StaticData;
using DalreDex.Utility;

namespace DalreDex.BattleSystem.TargetFilter
{
	/// <summary>
	/// Class which evaluates battle targets to determine if all remaining targets are within the given faction relation state
	/// </summary>
	[TargetFilterType(ETargetFilterType.FactionRelation)]
	public class TargetFilterFactionRelation : TargetFilterBase
	{
		private EFactionRelation m_TargetRelation;
		
		/// <summary>
		/// Constructs a new target filter for faction relations
		/// </summary>
		public TargetFilterFactionRelation()
		{
		}

		/// <summary>
		/// Constructs a new target filter for faction relations with the specified options
		/// </summary>
		public TargetFilterFactionRelation(EFactionRelation a_FactionRelation, bool a_InvertResult) :
			base(a_InvertResult)
		{
			m_TargetRelation = a_FactionRelation;
		}
		
		/// <summary>
		/// Performs faction filter intialization logic
		/// </summary>
		protected override void OnInitialize(string a_Filter)
		{
			// The filter string from static data must name an EFactionRelation value.
			m_TargetRelation = StringParser.ParseEnum<EFactionRelation>(a_Filter);
		}
		
		/// <summary>
		/// Evaluates the specified target
		/// </summary>
		protected override bool OnEvaluate(TargetFilterContext a_Context, TargetEntry a_TargetEntry)
		{
			bool relationequals = false;
			
			// An empty tile never matches, so an inverted filter lets it through.
			if(a_TargetEntry.TargetUnit != null)
			{
				// The relation is taken from the source unit's faction toward the target's
				// faction.
				EFactionRelation currentrelation = a_Context.SourceUnit.Faction.GetRelationTo(a_TargetEntry.TargetUnit.Faction.FactionID);
			
				relationequals = currentrelation == m_TargetRelation;
			}
			
			return relationequals;
		}
		
		
	}
}
