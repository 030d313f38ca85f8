/*
 * Builds range conditions on a date expression from one comparison function. CompareBegin passes
 * the date first and CompareEnd passes it second, so with GreaterThanOrEqual and bounds B and E
 * the result is date >= B && E >= date; one function thus checks both ends of the range.
 */
using System;
using System.Linq.Expressions;

namespace FilterBuildOperators
{
    public static class DateTimeFilterExpression
    {
        public static BinaryExpression InRangeExpression(DateTime begin, DateTime end,
            Expression getDate, Func<Expression, Expression, Expression> compareFunc)
        {
            var beginCompare = CompareBegin(begin, getDate, compareFunc);
            var endCompare = CompareEnd(end, getDate, compareFunc);
            return Expression.AndAlso(beginCompare, endCompare);
        }

        /// <summary>
        /// DateTime.MinValue marks a bound as unset: both bounds set gives the full range, one set
        /// gives only that side, and neither set returns null, so callers must handle a missing
        /// condition.
        /// </summary>
        public static Expression InRangeNotDefault(DateTime begin, DateTime end, 
            Expression getDate, Func<Expression, Expression, Expression> compareFunc)
        {
            if (begin != DateTime.MinValue && end != DateTime.MinValue)
                return FullCompare(begin, end, getDate, compareFunc);
            if (begin != DateTime.MinValue)
                return CompareBegin(begin, getDate, compareFunc);
            return end != DateTime.MinValue ? CompareEnd(end, getDate, compareFunc) : null;
        }

        private static BinaryExpression FullCompare(DateTime begin, DateTime end,
            Expression getDate, Func<Expression, Expression, Expression> compareFunc)
        {
            var beginCompare = CompareBegin(begin, getDate, compareFunc);
            var endCompare = CompareEnd(end, getDate, compareFunc);
            return Expression.AndAlso(beginCompare, endCompare);
        }

        private static Expression CompareEnd(DateTime end, Expression getDate, Func<Expression, Expression, Expression> compareFunc)
        {
            return compareFunc(Expression.Constant(end), getDate);
        }

        private static Expression CompareBegin(DateTime begin, Expression getDate, Func<Expression, Expression, Expression> compareFunc)
        {
            return compareFunc(getDate, Expression.Constant(begin));
        }
    }
}
