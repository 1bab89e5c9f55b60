/*
 * Base class for components that take part in saving. The saving code calls SerializeComponent. If
 * no read has restored the component before Start, Start calls InitializeNotSaveRestored so the
 * component sets up default data.
 */
using DalreDex.Core;
using UnityEngine;

namespace DalreDex.Saving
{
  [RequireComponent(typeof(SavableGameObject))]
  public abstract class SavableComponent : MonoComponent
  {
    private bool m_HasSaveStateRestored;

    protected ESaveType CurrentSaveType { get; private set; }

    protected abstract void SerializeData(SavableObjectSerializer a_Serializer);

    public SavableGameObject SavableGameObject
    {
      get
      {
        // Looked up on every access. RequireComponent makes sure the object has one.
        return GetComponent<SavableGameObject>();
      }
    }

    public virtual void InitializeNotSaveRestored()
    {
    }

    public void SerializeComponent(SavableObjectSerializer a_Serializer, SavableComponentHeader a_Header, ESaveType a_SaveType)
    {
      // A write pass clears this flag, so Start skips default setup only when the last call before
      // it was a read.
      m_HasSaveStateRestored = (a_Serializer.SerializationState == Core.Serialization.ESerializerState.Read);

      CurrentSaveType = a_SaveType;
      SerializeData(a_Serializer);
    }

    protected override void Start()
    {
      base.Start();

      // If we never restored our save state, initialize default data.
      if (!m_HasSaveStateRestored)
      {
        InitializeNotSaveRestored();
      }
    }

    public virtual void OnSaveStateRestored()
    {
    }
  }
}
