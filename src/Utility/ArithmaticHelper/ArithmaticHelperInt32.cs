/*
 * Int32 implementation of the generic arithmetic helper, with the plain C# operators and a
 * comparison chosen by EComparison.
 */
using System;


namespace DalreDex.Utility.ArithmaticHelper
{
	public class ArithmaticHelperInt32 : IArithmaticHelper<Int32>, IArithmaticHelperGeneric
	{
		public ArithmaticHelperInt32()
		{
		}

		public Int32 Add( Int32 lhs, Int32 rhs )
		{
			// In an unchecked context, overflow wraps around: int.MaxValue + 1 gives int.MinValue.
			return lhs + rhs;
		}

		public Int32 Substract( Int32 lhs, Int32 rhs )
		{
			return lhs - rhs;
		}

		public Int32 Multiply( Int32 lhs, Int32 rhs )
		{
			return lhs * rhs;
		}

		public Int32 Divide( Int32 lhs, Int32 rhs )
		{
			// Integer division truncates toward zero: 7 / 2 is 3 and -7 / 2 is -3. Dividing by
			// zero throws DivideByZeroException.
			return lhs / rhs;
		}

        public bool Compare(int lhs, int rhs, EComparison a_Comparison)
        {
            switch (a_Comparison)
            {
                case EComparison.Less:
                    return lhs < rhs;

                case EComparison.LessOrEqual:
                    return lhs <= rhs;

                case EComparison.Equal:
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
