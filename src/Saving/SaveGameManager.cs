/*
 * Saves the game to, and loads it from, the fixed file "SaveGame.sav". SaveGame lets the first
 * dungeon game state prepare, takes its player, party and dungeon chunks, and writes them after
 * the header in that order. LoadGame reads the same three chunks back in the same order into fresh
 * instances. It returns null when the header or version check fails.
 */
namespace DalreDex.Saving
{
    using DalreDex.Core;
    using DalreDex.GameState;
    using UnityEngine;

    public class SaveGameManager : MonoSingleton<SaveGameManager>
    {
        public void SaveGame()
        {
            SaveGame saveGame = new SaveGame();

            GameStateDungeon gameStateDungeon = (GameStateDungeon)GameStateManager.GetInstance().FindFirstGameStateOfType(EGameStateType.Dungeon);
            // Runs before the save-data properties are read, so they reflect the state it
            // prepares.
            gameStateDungeon.OnWillSaveGame();

            saveGame.DungeonState = gameStateDungeon.DungeonSaveData;
            saveGame.PartyState = gameStateDungeon.PartySaveData;
            saveGame.PlayerState = gameStateDungeon.PlayerSaveData;

            SaveGameFile saveFile = new SaveGameFile();
            saveFile.OpenFileForSaving("SaveGame.sav");

            // Player, party, dungeon: LoadGame reads in this exact order, so both must change
            // together.
            saveGame.PlayerState.SaveTo(saveFile.Serializer);
            saveGame.PartyState.SaveTo(saveFile.Serializer);
            saveGame.DungeonState.SaveTo(saveFile.Serializer);

            saveFile.Close();
        }

        public SaveGame LoadGame()
        {
            SaveGame saveGame = null;

            SaveGameFile saveFile = new SaveGameFile();
            bool saveGameOk = saveFile.OpenFileForLoading("SaveGame.sav");

            if (saveGameOk)
            {
                saveGame = new SaveGame();
                saveGame.PlayerState = new SaveGameChunkPlayer();
                saveGame.PartyState = new SaveGameChunkParty();
                saveGame.DungeonState = new SaveGameChunkDungeonState();

                saveGame.PlayerState.LoadFrom(saveFile.Serializer);
                saveGame.PartyState.LoadFrom(saveFile.Serializer);
                saveGame.DungeonState.LoadFrom(saveFile.Serializer);
            }

            // Runs whether or not the open succeeded, so a stream opened before a header failure
            // still gets closed.
            saveFile.Close();

            return saveGame;
        }
    }
}
