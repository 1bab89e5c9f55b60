namespace DalreDex.Messages
{
  /// <summary>
  /// Base class for all messages that contain information about some type of event.
  /// </summary>
  public class MessageBase
  {
    /// <summary>
    /// Base Constructor
    /// </summary>
    public MessageBase()
    {
    }    
  }
}
