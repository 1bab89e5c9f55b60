/*
 * Groups the dungeon, party and player chunks that together make up one save game.
 */
namespace DalreDex.Saving
{
    public class SaveGame
    {
        public SaveGameChunkDungeonState DungeonState { get; set; }
        public SaveGameChunkParty PartyState { get; set; }
        public SaveGameChunkPlayer PlayerState { get; set; }
    }
}
