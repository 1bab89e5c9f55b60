/*
 * Holds a battle map's editable data as three serialized lists: tile definitions, spawn point
 * definitions and light definitions. HexGrid.CreateGrid reads the tiles by index from 0 to
 * GetTileCount minus one and builds the lights from GetLights. GetFreeSpawnLocation finds its
 * spawn point through GetSpawnByID. The add, set and remove methods change only these lists.
 */
using System;
using System.Collections.Generic;
using DalreDex.BattleSystem.Grid;
using UnityEngine;
using System.Collections;
using DalreDex.Core;

namespace DalreDex.BattleSystem.Grid
{
    /// <summary>
    /// Map definition for the level. This is a data structure which saves all information about the grid
    /// before it is created. It holds all the tiles, all the spawn points and lights.
    /// </summary>
    public class HexGridDefinition : MonoBehaviour
    {
        [SerializeField]
        private List<TileDefinition> m_MapDefinition = new List<TileDefinition>();

        [SerializeField]
        private List<SpawnPointDefinition> m_SpawnPoints = new List<SpawnPointDefinition>();

        [SerializeField]
        private List<LightDefinition> m_Lights = new List<LightDefinition>();

        public int GetTileCount()
        {
            return m_MapDefinition.Count;
        }

        public TileDefinition GetTileByIndex(int a_Index)
        {
            // There is no range check here, so the index must lie between 0 and GetTileCount minus
            // one.
            return m_MapDefinition[a_Index];
        }

        public void RemoveTileDefinition(AxialCoordinate a_Position)
        {
            // Removes every definition at the position, duplicates included, and does nothing if
            // none matches.
            m_MapDefinition.RemoveAll(obj => obj.m_TilePosition == a_Position);
        }

        public void SetTileDefinition(AxialCoordinate a_Position, EBattleTileType a_Type)
        {
            // Only the first definition at the position is updated, and a new one is appended only
            // when none exists.
            TileDefinition tileDef = m_MapDefinition.Find(obj => obj.m_TilePosition == a_Position);

            if (tileDef != null)
            {
                tileDef.m_TileType = a_Type;
            }
            else
            {
                tileDef = new TileDefinition();
                tileDef.m_TilePosition = a_Position;
                tileDef.m_TileType = a_Type;

                m_MapDefinition.Add(tileDef);
            }
        }

        /// <summary>
        /// Returns the list itself, so later additions and removals show through the result.
        /// </summary>
        public IEnumerable<SpawnPointDefinition> GetSpawnPoints()
        {
            return m_SpawnPoints;
        }

        public void AddSpawnPoint(SpawnPointDefinition a_SpawnPoint)
        {
            m_SpawnPoints.Add(a_SpawnPoint);
        }

        public void RemoveSpawnPoint(SpawnPointDefinition a_SpawnPoint)
        {
            m_SpawnPoints.Remove(a_SpawnPoint);
        }

        public SpawnPointDefinition GetSpawnByID(HashCode a_SpawnID)
        {
            SpawnPointDefinition resultDefinition = null;

            foreach (var definition in m_SpawnPoints)
            {
                // Spawn points are matched by hashing each definition's Name, and the first match
                // wins; with no match the assertion fires and null is returned.
                HashCode definitionHashCode = new HashCode(definition.Name);

                if (definitionHashCode == a_SpawnID)
                {
                    resultDefinition = definition;
                    break;
                }
            }

            Assert.Check(resultDefinition != null, "Could not find spawn point with ID " + a_SpawnID);

            return resultDefinition;
        }

        public IEnumerable<LightDefinition> GetLights()
        {
            return m_Lights;
        }

        public void AddLight(LightDefinition a_Light)
        {
            m_Lights.Add(a_Light);
        }

        public void RemoveLight(LightDefinition a_Light)
        {
            m_Lights.Remove(a_Light);
        }
    }
}
