using UnityEngine;
using DalreDex.Dungeon.Player;

namespace DalreDex
{  
  public class UseableObject : MonoBehaviour
  {    
    public delegate void OnObjectUsedEventHandler();

    /// <summary>
    /// What a shocker. Add some event handlers.
    /// </summary>
    public event OnObjectUsedEventHandler OnObjectUsedEvent = delegate { };

    /// <summary>
    /// When the player uses this object we should notify whoever registered a delegate.
    /// </summary>
    public void UseObject()
    {
      // Handlers run synchronously in subscription order.
      OnObjectUsedEvent();
    }
  }
}
