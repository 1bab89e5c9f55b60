using System;

namespace DalreDex.VisualScripting
{
    /// <summary>
    /// Written ahead of each element's chunk in static data, so loading can create the element's
    /// class before its chunk is read.
    /// </summary>
    public class ElementSaveHeader
    {
        public Type m_ElementType;

        /// <summary>
        /// Creates the header for an element about to be saved
        /// </summary>
        /// <param name="a_Element">The element to save</param>
        /// <returns>A header holding the element's class</returns>
        public static ElementSaveHeader CreateHeader(ElementBase a_Element)
        {
            ElementSaveHeader header = new ElementSaveHeader();
            header.m_ElementType = a_Element.GetType();
            return header;
        }
    }
}
