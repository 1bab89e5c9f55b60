/*
 * Describes a saved object ahead of its data in the stream: the prefab path used to re-create it,
 * its own GUID, and the GUID of its parent. The parent ID stays invalid when the object has no
 * parent or the parent has no SavableGameObject. RestoreTransformParent reads that as nothing to
 * re-attach.
 */
namespace DalreDex.Saving
{
    public class SavableObjectHeader
    {
        private string m_PrefabPath = string.Empty;
        private SavableGameObjectGuid m_SavableObjectID = SavableGameObjectGuid.Invalid;
        private SavableGameObjectGuid m_ParentObjectID = SavableGameObjectGuid.Invalid;

        public string PrefabPath
        {
            get { return m_PrefabPath; }
        }

        public SavableGameObjectGuid SavableObjectID
        {
            get { return m_SavableObjectID; }
        }

        public SavableGameObjectGuid ParentObjectID
        {
            get { return m_ParentObjectID; }
        }

        public static SavableObjectHeader CreateHeaderForObject(SavableGameObject a_Object)
        {
            SavableObjectHeader header = new SavableObjectHeader();
            header.m_PrefabPath = a_Object.PrefabPath;
            // Shares the object's GUID instance rather than copying it.
            header.m_SavableObjectID = a_Object.SaveObjectID;

            UnityEngine.Transform parent = a_Object.transform.parent;
            if (parent != null)
            {
                SavableGameObject parentSavableObj = parent.GetComponent<SavableGameObject>();
                if (parentSavableObj != null)
                {
                    header.m_ParentObjectID = parentSavableObj.SaveObjectID;
                }
            }
            return header;
        }

        public void SetData(string a_PrefabPath, SavableGameObjectGuid a_GUID, SavableGameObjectGuid a_ParentGUID)
        {
            m_PrefabPath = a_PrefabPath;
            m_SavableObjectID = a_GUID;
            m_ParentObjectID = a_ParentGUID;
        }
    }
}
