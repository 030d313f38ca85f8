/*
 * Builds ready-made predicates over elements of type T: a date range on a DateTime or DateTime?
 * property, and exact string equality. Each one builds a selector with ExpressionBuilder, and
 * ExpressionBuilder.Lambda then invokes the selector and applies the comparison.
 */
using System;
using System.Linq.Expressions;

namespace FilterBuildOperators
{
    public  class StandartFilters
    {
        /// <summary>
        /// Passes begin, end and Expression.GreaterThanOrEqual to
        /// DateTimeFilterExpression.InRangeNotDefault, which builds the comparison from the
        /// selector call.
        /// </summary>
        public static Expression<Func<T, bool>> FilterByDate<T>(DateTime begin, DateTime end, string fieldDateName)
        {

            return FilterByDate<T>(
                    (getValue) => DateTimeFilterExpression.InRangeNotDefault(begin,end, getValue, Expression.GreaterThanOrEqual), //compare expression
                    fieldDateName);


        }

        /// <summary>
        /// Like FilterByDate, but the property is DateTime? and its Value is read before comparing.
        /// </summary>
        public static Expression<Func<T, bool>> FilterByNullableDate<T>(DateTime begin, DateTime end, string fieldDateName)
        {
            return FilterByNullableDate<T>(
                    (getValue) => DateTimeFilterExpression.InRangeNotDefault(begin, end, getValue, Expression.GreaterThanOrEqual), //compare expression
                     fieldDateName);


        }

        /// <summary>
        /// Returns null when value is null or empty, so callers get no predicate instead of one
        /// that matches empty strings. Otherwise the predicate matches elements whose property
        /// equals value exactly.
        /// </summary>
        public static Expression<Func<T, bool>> FilterByString<T>(string value, string fieldName)
        {
            Expression<Func<T, bool>> lambda = null;

            if (!string.IsNullOrEmpty(value))
            {
                lambda = 
                ExpressionBuilder.Lambda<T, string>(
                                     (getValue) => Expression.Equal(getValue, Expression.Constant(value)),
                                     ExpressionBuilder.ValueLambda<T, string>(fieldName ));
            }

            return lambda;
        }

        public static Expression<Func<T, bool>> FilterByDate<T>(Func<Expression, Expression> compareExpr, string fieldName)
        {

            // fieldName must name a DateTime property. If compareExpr returns null, this method
            // returns null as well.
            return  ExpressionBuilder.Lambda<T, DateTime>(compareExpr,
                                                          ExpressionBuilder.ValueLambda<T, DateTime>(
                                                              fieldName));
        }

        public static Expression<Func<T, bool>> FilterByNullableDate<T>(Func<Expression, Expression> compareExpr, string fieldName)
        {

            return  ExpressionBuilder.Lambda<T, DateTime>(compareExpr,
                                                          ExpressionBuilder.NullAbleValueLambda<T, DateTime>(
                                                              fieldName));
        }


    }
}
