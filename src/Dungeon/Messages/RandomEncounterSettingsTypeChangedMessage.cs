/*
 * A message that carries the new random encounter type ID.
 */
using DalreDex.StaticData;

namespace DalreDex.Dungeon.Messages
{
public class RandomEncounterSettingsTypeChangedMessage 
{
	public RandomEncounterSettingsTypeChangedMessage( ERandomEncounterTypeID a_NewSettings )
	{
		NewSettings = a_NewSettings;
	}
	
	public ERandomEncounterTypeID NewSettings 
    { 
        get; 
        private set;
    }
}
}
