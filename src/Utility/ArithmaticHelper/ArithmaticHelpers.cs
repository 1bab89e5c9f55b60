using UnityEngine;

namespace DalreDex.Utility.ArithmaticHelper {
    public enum EComparison
    {
        Less, 
        LessOrEqual, 
        Equal, 
        GreaterOrEqual, 
        Greater
    }

    /// <summary>
    /// Non-generic base of every IArithmaticHelper, so helpers for different types share one factory.
    /// </summary>
    public interface IArithmaticHelperGeneric
    {
    }

    /// <summary>
    /// Arithmetic on a generic T goes through this helper, because C# operators cannot be called on
    /// a generic type.
    /// </summary>
    public interface IArithmaticHelper<T> : IArithmaticHelperGeneric
    {
        T Add(T lhs, T rhs);
        T Substract(T lhs, T rhs);
        T Multiply(T lhs, T rhs);
        T Divide(T lhs, T rhs);

        bool Compare(T lhs, T rhs, EComparison a_Comparison);
    }
}
