/*
 * Float implementation of the generic arithmetic helper, with the plain C# operators and a
 * comparison chosen by EComparison.
 */
using System;


namespace DalreDex.Utility.ArithmaticHelper
{
	public class ArithmaticHelperFloat : IArithmaticHelper<float>, IArithmaticHelperGeneric
	{
		public ArithmaticHelperFloat()
		{
		}

		public float Add( float lhs, float rhs )
		{
			return lhs + rhs;
		}

		public float Substract( float lhs, float rhs )
		{
			return lhs - rhs;
		}

		public float Multiply( float lhs, float rhs )
		{
			return lhs * rhs;
		}

		public float Divide( float lhs, float rhs )
		{
			// Follows IEEE float rules: 1f / 0f gives positive infinity and 0f / 0f gives NaN,
			// without throwing.
			return lhs / rhs;
		}


        public bool Compare(float lhs, float rhs, EComparison a_Comparison)
        {
            switch (a_Comparison)
            {
                case EComparison.Less:
                    return lhs < rhs;

                case EComparison.LessOrEqual:
                    return lhs <= rhs;

                case EComparison.Equal:
                    // Exact equality: 0.1f + 0.2f compared to 0.3f can be false, and any
                    // comparison involving NaN returns false.
                    return lhs == rhs;

                case EComparison.GreaterOrEqual:
                    return lhs >= rhs;

                case EComparison.Greater:
                    return lhs > rhs;

                default:
                    // Values outside the five listed comparisons throw.
                    throw new ArgumentException("Unknown comparison operation");
            }
        }
	}
}
