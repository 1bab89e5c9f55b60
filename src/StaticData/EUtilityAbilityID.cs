/*
 * Utility ability IDs; Dev_Deal10Damage holds 0, so Frost starts at 1.
 */
namespace DalreDex.StaticData
{
    public enum EUtilityAbilityID
    {
        Dev_Deal10Damage = 0,

        Frost,
        Melt,
        Move,
        RainOfRegeneration,
        RegeneratingDrop,
        Revive,
        Wish
    }
}
