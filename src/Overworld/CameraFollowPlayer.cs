/*
 * Each frame, keeps the camera at a fixed offset and a fixed angle from the player avatar,
 * searching the scene for a PlayerAvatar until one is found.
 */
using DalreDex.Dungeon.Player;
using UnityEngine;

namespace DalreDex.Overworld
{
  public class CameraFollowPlayer : MonoBehaviour
  {
    public GameObject m_PlayerObject;
    public Vector3 m_CameraOffset = new Vector3(0, 7.5f, -10);
    public Vector3 m_CameraRotation = new Vector3(33, 0, 0);

    // Use this for initialization
    private void Start()
    {
    }

    // LateUpdate is called once per frame
    private void LateUpdate()
    {
      // Until a player is found the camera does not move, and the search repeats every LateUpdate.
      if (m_PlayerObject == null)
      {
        FindPlayer();
      }
      else
      {
        // The offset is in world space, so the camera stays 7.5 up and 10 back along world Z
        // whichever way the player faces.
        transform.position = m_PlayerObject.transform.position + m_CameraOffset;
        transform.rotation = Quaternion.Euler(m_CameraRotation);
      }
    }

    private void FindPlayer()
    {
      var player = FindObjectOfType(typeof (PlayerAvatar)) as PlayerAvatar;
      if (player != null)
      {
        m_PlayerObject = player.gameObject;
      }
    }
  }
}
