/*
 * Dungeon object component with no setup and nothing written when it is saved, because its
 * Initialize and SerializeData overrides are empty.
 */
using DalreDex.Dungeon;
using DalreDex.Saving;
using UnityEngine;

namespace DalreDex.Dungeon.VisualScriptingPrimitives
{
    public class DungeonMovableObject : DungeonObjectComponent
    {
        protected override void Initialize()
        {
        }

        protected override void SerializeData( SavableObjectSerializer a_Serializer )
        {
        }
    }
}
