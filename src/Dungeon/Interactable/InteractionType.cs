/*
 * Dungeon interaction kinds; InteractionTypeCount is 3, the count before it.
 */
namespace DalreDex.Dungeon.Interactable {
    public enum InteractionType {
        Move = 0,
        Frost,
        Melt,
		InteractionTypeCount
    }
}
