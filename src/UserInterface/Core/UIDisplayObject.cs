/*
 * Forms a tree of display nodes that turn relative layout into screen rectangles and blended
 * colors, then draw themselves with Unity's immediate-mode GUI. TransformTree walks the tree
 * top-down: each node re-sorts its children by RenderDepth if flagged, computes its own size,
 * position and color from its parent, transforms its children, and grows to fit them when AutoSize
 * is on. OnGUI then walks the same tree inside nested GUI groups, so it needs the screen values
 * from a prior TransformTree. AddChild, RemoveChild and Destroy keep each child's parent link and
 * its parent's child list consistent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DalreDex.Core;
using DalreDex.UserInterface.Style;

namespace DalreDex.UserInterface.Core
{
    public abstract class UIDisplayObject : UIObject
    {
        public delegate void ResizeEvent(Vector2 a_NewSize);
        
        // Constructors
        protected UIDisplayObject()
        {
        }

        public UIDisplayObject Parent
        {
            get
            {
                return m_Parent;
            }
        }

        public bool AutoSize
        {
            get
            {
                return m_AutoSize;
            }
            set
            {
                m_AutoSize = value;
            }
        }

        public virtual bool Visible
        {
            get
            {
                return m_IsVisible;
            }
            set
            {
                m_IsVisible = value;
            }
        }
        public HashCode Name
        {
            get
            {
                return m_Name;
            }
            set
            {
                m_Name = value;
            }
        }


        public EAnchorAlign Align
        {
            get;
            set;
        }

        /// <summary>
        /// CalculateScreenPosition resolves this as Offset in pixels plus Scale times the parent's
        /// screen size, then adds it to the anchor offset.
        /// </summary>
        public Dimension LocalPosition
        {
            set
            {
                m_LocalPosition = value;
            }
            get
            {
                return m_LocalPosition;
            }

        }

        public Vector2 ScreenPosition
        {
            get
            {
                return m_ScreenPosition;
            }
        }

        public float ScreenX
        {
            get
            {
                return m_ScreenPosition.x;
            }
        }

        public float ScreenY
        {
            get
            {
                return m_ScreenPosition.y;
            }
        }

        /// <summary>
        /// This is the requested size, not the drawn one. DoTransform resolves it into
        /// ScreenSizeAbsolute as Offset plus Scale times the parent's screen size; for example,
        /// offset (0,0) with scale (0.5,1) under a 400x300 parent gives 200x300.
        /// </summary>
        public Dimension Size
        {
            get
            {
                return m_Size;
            }
            set
            {
                m_Size = value;
            }
        }

        /// <summary>
        /// Starts at zero and only changes through ResizeScreenSize, which asserts that both
        /// components are positive.
        /// </summary>
        public Vector2 ScreenSizeAbsolute
        {
            get;
            private set;
		}

        public float ScreenWidth
        {
            get
            {
                return ScreenSizeAbsolute.x;
            }
        }

        public float ScreenHeight
        {
            get
            {
                return ScreenSizeAbsolute.y;
            }
        }

        /// <summary>
        /// Starting with an empty handler lets ResizeScreenSize invoke the event without a null
        /// check.
        /// </summary>
        public event ResizeEvent OnResize = (Vector2 a) => { };

        public Color BlendColor
        {
            get
            {
                return m_LocalColor;
            }
            set
            {
                m_LocalColor = value;
            }

        }

        /// <summary>
        /// Holds the product of all BlendColor values from the root down, set in DoTransform. The
        /// root itself never updates it, so it keeps its last value, which is white by default.
        /// </summary>
        public Color TransformedBlendColor
        {
            get
            {
                return m_TransformedColor;
            }
        }

        /// <summary>
        /// Changing this does not by itself re-sort siblings; TransformTree only re-sorts when
        /// RequestRecursiveChildDepthSort or AddChild on the parent has set the flag.
        /// </summary>
        public int RenderDepth
        {
            get;
            set;
        }

        public UIStyle RenderStyle
        {
            get
            {
                return m_RenderStyle;
			}
            set
            {
                m_RenderStyle = value;
			}
		}

			


        public void TransformTree(UIDisplayObject a_Parent)
        {
            // Sorting happens before children are visited, so the new order applies to this pass's
            // transforms and to later draws.
            if (m_ChildListNeedsDepthSort)
            {
                DepthSortChildList();
                m_ChildListNeedsDepthSort = false;
            }

            OnPreTransform(a_Parent);
            // This node's own size and position must be known before its children run, because
            // they resolve their layout against its ScreenSizeAbsolute and screen position.
            DoTransform(a_Parent);

            Vector2 childrenMaxBounds = new Vector2(0, 0);
            foreach (UIDisplayObject child in m_ChildList)
            {
                child.TransformTree(this);
                // Each child's bounds are read right after that child is transformed, measured
                // relative to this node.
                if (m_AutoSize)
                {
                    Vector2 size = GetChildMaxBounds(child);
                    if (childrenMaxBounds.x < size.x)
                    {
                        childrenMaxBounds.x = size.x;
                    }

                    if (childrenMaxBounds.y < size.y)
                    {
                        childrenMaxBounds.y = size.y;
                    }
                }
            }

            if (m_AutoSize)
            {
                // The size only grows and never shrinks: it becomes the per-axis max of the
                // children's bounds and the current size, so a current 100x40 with bounds 120x30
                // becomes 120x40.
                if (childrenMaxBounds.x > ScreenSizeAbsolute.x || childrenMaxBounds.y > ScreenSizeAbsolute.y)
                {
                    // The replacement Dimension has zero scale, so from then on this node's size
                    // is purely absolute. The second DoTransform updates size and position, but
                    // the children are not transformed again in this call.
                    Size = new Dimension(new Vector2(Mathf.Max(childrenMaxBounds.x, ScreenSizeAbsolute.x), Mathf.Max(childrenMaxBounds.y, ScreenSizeAbsolute.y)), Vector2.zero);
                    DoTransform(a_Parent);
                }
            }

            OnPostTransform(a_Parent);
        }

        protected void DoTransform(UIDisplayObject a_Parent)
        {
            // Size is resolved first because CalculateAnchorOffset reads this node's ScreenWidth
            // and ScreenHeight.
            Vector2 newScreenSize = CalculateAbsoluteOffset(a_Parent, m_Size);
            if (newScreenSize != ScreenSizeAbsolute)
            {
                // ResizeScreenSize stores the size and runs DoTransform again against Parent; when
                // Parent is a_Parent, the size then matches and that nested call does not resize
                // again.
                ResizeScreenSize(newScreenSize);
            }

            m_ScreenPosition = CalculateScreenPosition(a_Parent);

            if (a_Parent != null)
            {
                // Colors multiply component-wise, so a parent at half alpha halves the alpha of
                // its whole subtree.
                m_TransformedColor = a_Parent.m_TransformedColor * m_LocalColor;
            }
        }

        protected virtual void OnPreTransform(UIDisplayObject a_Parent)
        {
        }

        protected virtual void OnPostTransform(UIDisplayObject a_Parent)
        {
        }


        public void OnGUI()
        {
            // Visibility gates the whole subtree: an invisible node draws neither itself nor any
            // descendant.
            if (m_IsVisible)
            {
                GUI.color = m_TransformedColor;
                Vector2 relativeScreenPosition = GetRelativeScreenPosition();
                // BeginGroup makes coordinates inside it relative to the group, so the rectangle
                // uses the position relative to the parent, and DoGUI draws from (0,0).
                GUI.BeginGroup(new Rect(relativeScreenPosition.x, relativeScreenPosition.y, ScreenWidth, ScreenHeight));
                DoGUI();

                // Children are drawn in list order, which after a depth sort puts the highest
                // RenderDepth first, so lower depths are drawn later, over earlier ones.
                foreach (UIDisplayObject child in m_ChildList)
                {
                    child.OnGUI();
                }

                GUI.EndGroup();
            }
        }

        protected virtual void DoGUI()
        {

        }

        // Event callbacks
        private void ResizeScreenSize(Vector2 a_NewScreenSize)
        {
            // Rejects zero or negative sizes, including when a negative Offset cancels out the
            // scaled parent size.
            Assert.Check(a_NewScreenSize.x > 0.0f && a_NewScreenSize.y > 0.0f, "ScreenSize cannot be smaller or equal to zero");

            ScreenSizeAbsolute = a_NewScreenSize;
            DoTransform(Parent);
            // Listeners hear the new size only after position and color have also been recomputed.
            OnResize(a_NewScreenSize);
        }

        public override void Destroy()
        {
            base.Destroy();
            // Iterates over a copy because each child's Destroy calls RemoveChild on this node,
            // which would change m_ChildList during the loop.
            UIDisplayObject[] childListCopy = m_ChildList.ToArray();
            foreach (UIDisplayObject child in childListCopy)
            {
                child.Destroy();
            }

            m_ChildList.Clear();

            // Detaching from the parent comes last, so the parent no longer transforms or draws
            // this object.
            if (m_Parent != null)
            {
                m_Parent.RemoveChild(this);
            }
        }

        protected virtual void OnAddedToUIGraph()
        {
        }

        // Child Operations
        public void AddChild(UIDisplayObject a_Element)
        {
            Assert.Check(a_Element != null, "Trying to add a null object as a child");
            Assert.Check(a_Element != this, "Trying to add an object to it's own child list!");
            // An object can have only one parent and must be detached with RemoveChild before
            // being added elsewhere.
            Assert.Check(a_Element.m_Parent == null, "Trying to add an object as a child, but object is already added somewhere");
            m_ChildList.Add(a_Element);
            a_Element.m_Parent = this;
            // The hook runs after the parent link is set, so overrides can read Parent.
            a_Element.OnAddedToUIGraph();
            m_ChildListNeedsDepthSort = true;
        }

        public void RemoveChild(UIDisplayObject a_Element)
        {
            // Removes every list entry equal to a_Element and clears its parent link, and changes
            // nothing if it is not a child. The remaining children keep their order, so no re-sort
            // is flagged.
            m_ChildList.RemoveAll((obj) =>
            {
                if (obj == a_Element)
                {
                    obj.m_Parent = null;
                    return true;
                }
                return false;
            }
                                  );
        }
        private void DepthSortChildList()
        {
            m_ChildList.Sort((lhs, rhs) =>
                             {
                                 // Comparing rhs to lhs sorts by descending RenderDepth, so depths
                                 // 1, 5, 3 become 5, 3, 1.
                                 return rhs.RenderDepth.CompareTo(lhs.RenderDepth);
                             }
                            );
        }

        /// <summary>
        /// Flags this node and all its descendants, so the next TransformTree re-sorts every child
        /// list in the subtree.
        /// </summary>
        protected void RequestRecursiveChildDepthSort()
        {
            m_ChildListNeedsDepthSort = true;
            IEnumerable<UIDisplayObject> children = GetChildren();
            foreach (UIDisplayObject child in children)
            {
                child.RequestRecursiveChildDepthSort();
            }
        }

        public IEnumerable<UIDisplayObject> GetChildren()
        {
            return m_ChildList;
        }

        public int GetChildCount()
        {
            return m_ChildList.Count;
        }

        public UIDisplayObject GetChildByIndex(int a_Index)
        {
            return m_ChildList[a_Index];
        }

        public UI_TYPE GetChildByIndex<UI_TYPE>(int a_Index) where UI_TYPE : UIDisplayObject
        {
            UIDisplayObject childByIndex = GetChildByIndex(a_Index);
            UI_TYPE child = childByIndex as UI_TYPE;
            Assert.Check(child != null, "Child was found by index, but is not of expected type. Expected: " + typeof(UI_TYPE) + " got " + childByIndex.GetType());

            return child;
        }

        public UIDisplayObject FindChildByName(HashCode a_Name, bool a_Recursive)
        {
            // A direct child always wins over any deeper match. Below that, each child's subtree
            // is searched fully, in list order, before the next one, and the method returns null
            // when nothing matches.
            UIDisplayObject element = m_ChildList.Find(
                (obj) =>
                {
                    return obj.Name == a_Name;
                }
                );

            if (element == null && a_Recursive)
            {
                foreach (UIDisplayObject child in m_ChildList)
                {
                    element = child.FindChildByName(a_Name, a_Recursive);
                    if (element != null)
                    {
                        break;
                    }
                }
            }

            return element;
        }

        public UIDisplayObject GetChildByName(HashCode a_Name, bool a_Recursive)
        {
            UIDisplayObject retVal = FindChildByName(a_Name, a_Recursive);
            // Unlike FindChildByName, a missing child fails the assert.
            Assert.Check(retVal != null, "Could not find child with name " + a_Name);
            return retVal;
        }

        public UI_TYPE GetChildByName<UI_TYPE>(string a_Name, bool a_Recursive) where UI_TYPE : UIDisplayObject
        {
            return GetChildByName<UI_TYPE>(new HashCode(a_Name), a_Recursive);
        }

        public UI_TYPE GetChildByName<UI_TYPE>(HashCode a_Name, bool a_Recursive) where UI_TYPE : UIDisplayObject
        {
            UIDisplayObject childByName = GetChildByName(a_Name, a_Recursive);
            UI_TYPE child = childByName as UI_TYPE;
            Assert.Check(child != null, "Unable to get child by name. Child with name " + a_Name + "is not of type " + typeof(UI_TYPE) + ". Type: " + childByName.GetType());

            return child;
        }

        /// <summary>
        /// The origin is (0,0) because OnGUI has already opened a group at this node's position.
        /// </summary>
        protected Rect GetGUIRectangle()
        {
            return new Rect(0, 0, ScreenWidth, ScreenHeight);
        }

        public Rect GetScreenRect()
        {
            // Uses absolute screen coordinates, unlike GetGUIRectangle.
            return new Rect(ScreenX, ScreenY, ScreenWidth, ScreenHeight);
        }

        private Vector2 CalculateAnchorOffset(UIDisplayObject a_ParentObject)
        {
            Vector2 offset = new Vector2();
            // Every align except TopLeft reads the parent's size, so a node transformed without a
            // parent needs TopLeft. For example, CenterCenter with a 400x300 parent and a 100x50
            // node gives (150,125).
            switch (Align)
            {
                case EAnchorAlign.TopLeft:
                    offset.Set(0.0f, 0.0f);
                    break;
                case EAnchorAlign.TopCenter:
                    offset.Set((a_ParentObject.ScreenWidth - this.ScreenWidth) * 0.5f, 0.0f);
                    break;
                case EAnchorAlign.TopRight:
                    offset.Set(a_ParentObject.ScreenWidth - ScreenWidth, 0.0f);
                    break;
                case EAnchorAlign.CenterLeft:
                    offset.Set(0.0f, (a_ParentObject.ScreenHeight - ScreenHeight) * 0.5f);
                    break;
                case EAnchorAlign.CenterCenter:
                    offset.Set((a_ParentObject.ScreenWidth - this.ScreenWidth) * 0.5f,
                                  (a_ParentObject.ScreenHeight - this.ScreenHeight) * 0.5f);
                    break;
                case EAnchorAlign.CenterRight:
                    offset.Set(a_ParentObject.ScreenWidth - ScreenWidth,
                                  (a_ParentObject.ScreenHeight - ScreenHeight) * 0.5f);
                    break;
                case EAnchorAlign.BottomLeft:
                    offset.Set(0.0f, (a_ParentObject.ScreenHeight - ScreenHeight));
                    break;
                case EAnchorAlign.BottomCenter:
                    offset.Set((a_ParentObject.ScreenWidth - this.ScreenWidth) * 0.5f,
                                  a_ParentObject.ScreenHeight - this.ScreenHeight);
                    break;
                case EAnchorAlign.BottomRight:
                    offset.Set(a_ParentObject.ScreenWidth - ScreenWidth,
                                  a_ParentObject.ScreenHeight - ScreenHeight);
                    break;
                default:
                    Assert.Fail("Unknown Anchor Position " + Align);
                    break;
            }

            return offset;
        }

        private Vector2 CalculateScreenPosition(UIDisplayObject a_ParentObject)
        {
            // For example, a parent at (20,10) that is 400 wide, with a TopRight node 100 wide,
            // gives anchor (300,0). A local offset of (-5,5) brings this to (295,5), and adding
            // the parent's position makes (315,15).
            Vector2 totalOffset = CalculateAnchorOffset(a_ParentObject) + CalculateAbsoluteOffset(a_ParentObject, LocalPosition);
            if (a_ParentObject != null)
            {
                totalOffset += a_ParentObject.m_ScreenPosition;
            }

            return totalOffset;
        }

        private Vector2 CalculateAbsoluteOffset(UIDisplayObject a_RelativeTo, Dimension a_Dimension)
        {
            Vector2 offset = a_Dimension.Offset;
            
            // Without a reference object, Scale is ignored and only Offset counts.
            if (a_RelativeTo != null)
            {
                offset += Vector2.Scale(a_RelativeTo.ScreenSizeAbsolute, a_Dimension.Scale);
            }

            return offset;
        }

        private Vector2 GetRelativeScreenPosition()
        {
            // A root's position is already relative to the screen.
            return m_Parent != null ? (m_ScreenPosition - m_Parent.m_ScreenPosition) : m_ScreenPosition;
        }

        private Vector2 GetChildMaxBounds(UIDisplayObject a_Child)
        {
            // Bounds are measured from this node's top-left. A TopLeft child adds its relative
            // position to its size, so one at (10,20) with size 50x30 reaches (60,50). For other
            // aligns the position is added only on x for left aligns and only on y for top aligns;
            // otherwise the child's size alone is used.
            Vector2 childRelativeScreenPos = a_Child.GetRelativeScreenPosition();
            Vector2 childScreenSize = a_Child.ScreenSizeAbsolute;
            Vector2 boundMax = new Vector2();
            switch (a_Child.Align)
            {
                case EAnchorAlign.TopLeft:
                    boundMax.x = childRelativeScreenPos.x + childScreenSize.x;
                    boundMax.y = childRelativeScreenPos.y + childScreenSize.y;
                    break;
                case EAnchorAlign.TopCenter:
                    boundMax.x = childScreenSize.x;
                    boundMax.y = childRelativeScreenPos.y + childScreenSize.y;
                    break;
                case EAnchorAlign.TopRight:
                    boundMax.x = childScreenSize.x;
                    boundMax.y = childRelativeScreenPos.y + childScreenSize.y;
                    break;
                case EAnchorAlign.CenterLeft:
                    boundMax.x = childRelativeScreenPos.x + childScreenSize.x;
                    boundMax.y = childScreenSize.y;
                    break;
                case EAnchorAlign.CenterCenter:
                    boundMax.x = childScreenSize.x;
                    boundMax.y = childScreenSize.y;
                    break;
                case EAnchorAlign.CenterRight:
                    boundMax.x = childScreenSize.x;
                    boundMax.y = childScreenSize.y;
                    break;
                case EAnchorAlign.BottomLeft:
                    boundMax.x = childRelativeScreenPos.x + childScreenSize.x;
                    boundMax.y = childScreenSize.y;
                    break;
                case EAnchorAlign.BottomCenter:
                    boundMax.x = childScreenSize.x;
                    boundMax.y = childScreenSize.y;
                    break;
                case EAnchorAlign.BottomRight:
                    boundMax.x = childScreenSize.x;
                    boundMax.y = childScreenSize.y;
                    break;
                default:
                    Assert.Fail("Unknown AnchorPosition (" + a_Child.Align + ") in GetChildMaxBounds");
                    break;
            }

            return boundMax;
        }

        /// <summary>
        /// Kept in draw order after a depth sort; only AddChild, RemoveChild and Destroy change
        /// which children it holds.
        /// </summary>
        private List<UIDisplayObject> m_ChildList = new List<UIDisplayObject>();
        private bool m_ChildListNeedsDepthSort = false;
        private UIDisplayObject m_Parent = null;
        private bool m_AutoSize = false;
        private bool m_IsVisible = true;
        private HashCode m_Name = HashCode.Invalid;
        private Dimension m_LocalPosition = new Dimension();
        private Vector2 m_ScreenPosition = new Vector2();
        /// <summary>
        /// The default size is 32x32 pixels with no parent-relative part.
        /// </summary>
        private Dimension m_Size = new Dimension(new Vector2(32, 32), Vector2.zero);
        private Color m_LocalColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        private Color m_TransformedColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        private UIStyle m_RenderStyle = UIStyle.Default;
        
    }
}
