/*
 * A scene component that only exposes a player prefab reference for the inspector.
 */
using DalreDex.Utility;
using UnityEngine;

namespace DalreDex.Dungeon.Player
{
  public class PlayerSpawn: MonoBehaviour
  {
    public GameObject m_PlayerPrefab;

    void OnDrawGizmos()
    {
     
    }

    void OnDrawGizmosSelected()
    {
    }
  }
}
