/*
 * Records which component type a saved block belongs to and which save version wrote it, so a load
 * can check that the block fits the component.
 */
namespace DalreDex.Saving
{
  public class SavableComponentHeader
  {
    private ESaveVersionId m_SaveVersionID;
    private string m_ComponentTypeName = string.Empty;

    public SavableComponentHeader()
    {      
    }

    public string ComponentTypeName
    {
      get { return m_ComponentTypeName; }
      set { m_ComponentTypeName = value; }
    }

    public ESaveVersionId SaveVersionID
    {
      get{ return m_SaveVersionID; }
      set{ m_SaveVersionID = value; }
    }

    public static SavableComponentHeader CreateHeaderForComponent(SavableComponent a_Component)
    {
      var retVal = new SavableComponentHeader();
      // FullName includes the namespace, so classes with the same name in different namespaces do
      // not match.
      retVal.m_ComponentTypeName = a_Component.GetType().FullName;
      retVal.m_SaveVersionID = ESaveVersionId.SAVE_VERSION_0_1;
      return retVal;
    }

    /// <summary>
    /// Compares only the type name and ignores the version. A subclass does not match a header
    /// written for its base class.
    /// </summary>
    public bool IsValidForComponent(SavableComponent a_Component)
    {
      bool isValid = true;

      if (a_Component.GetType().FullName != m_ComponentTypeName)
      {
        isValid = false;
      }

      return isValid;
    }
  }
}
