/*
 * Dungeon menu pages; Unknown is 0, so it is the default.
 */
namespace DalreDex.UserInterface.Controller {
    public enum EDungeonMenu {
        Unknown = 0,
        Ability,
        Statistics
    }
}
