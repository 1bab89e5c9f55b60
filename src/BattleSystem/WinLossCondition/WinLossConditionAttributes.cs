namespace DalreDex.BattleSystem.WinLossCondition
{
    /// <summary>
    /// Win and loss are not separate types; the same condition kind yields either, depending on
    /// which faction is the source.
    /// </summary>
    public enum EWinLossConditionType
    {
        // Debug: To test results quickly
        DebugInstant,

        // Relation of Source with Opponent = Enemy => The source's relation to opponent's units must be enemy
        // RelationWithAllUnitsDead(Source:Player, Target:Enemy) => All enemies must be dead => Win condition
        // RelationWithAllUnitsDead(Source:Enemy, Target:Player) => All player's must be dead => Lose condition
        // ...and vice versa.
        RelationWithUnitsDead,
    }

    /// <summary>
    /// SourceFaction and FactionRelation together pick which units a RelationWithUnitsDead check
    /// counts.
    /// </summary>
    public enum EWinLossConditionAttribute
    {
        // The eligible unit to whom the winloss condition is applied
        SourceFaction,

        // The eligible partner(s) to whom the eligible unit 
        // must be related to in order for the winloss condition to be applied
        FactionRelation
    }
}
