/*
 * Named UI style IDs, alphabetical from AbilityDescription at 0, so DamageText is 3.
 */
namespace DalreDex.StaticData {
    public enum EUIStyleID {
        AbilityDescription,
        AbilitySelection,
        CooldownClockText,
        DamageText,
        DialogBackground,
        DialogText,
        DynamicBarText,
        GameTimeText,
        StatisticText,
        UnitNameText
    }
}
