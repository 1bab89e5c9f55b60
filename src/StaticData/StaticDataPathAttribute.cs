/*
 * Names the folder, under the compiled data root, from which StaticDataManager loads a class's
 * assets; one per class.
 */
using System;

namespace DalreDex.StaticData
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class StaticDataPathAttribute : Attribute
    {
        public StaticDataPathAttribute(string a_RootPath)
            : base()
        {
            RootPath = a_RootPath;
        }

        public string RootPath { get; private set; }
    }
}
