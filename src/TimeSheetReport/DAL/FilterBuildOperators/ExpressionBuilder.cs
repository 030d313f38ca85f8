/*
 * Builds LINQ expression trees that read a named property from an element of type T and turn a
 * comparison on that value into a Func<T, bool> predicate. ValueLambda and NullAbleValueLambda
 * build selector lambdas. Lambda invokes such a selector and hands the call to a comparison
 * supplied by the caller. Overloads that take a ParameterExpression let several selectors share
 * one parameter, so their bodies can be joined into one lambda.
 */
using System;
using System.Linq.Expressions;
using System.Linq;
namespace FilterBuildOperators
{
    public  class ExpressionBuilder
    {
        /// <summary>
        /// The predicate reuses the selector's own parameters, so it takes the same element. If
        /// getCompareExpr returns null, the result is null, which lets callers skip a filter that
        /// has nothing to compare.
        /// </summary>
        public  static Expression<Func<T, bool>> Lambda<T, TField>(Func<Expression, Expression> getCompareExpr,Expression<Func<T, TField>> getValue)
        {
            var invocation =
                    Expression.Invoke(getValue,
                                      getValue.Parameters.ToArray());


            var compareExpr = getCompareExpr(invocation);

            if (compareExpr == null)
                return null;


            return Expression.Lambda<Func<T, bool>>(compareExpr, getValue.Parameters);
        }

        public static Expression<Func<T, TField>> ValueLambda<T, TField>(string fieldName)
        {
            var parameter = Expression.Parameter(typeof(T), "el");
            return ValueLambda<T, TField>(fieldName, parameter);
        }

        public static Expression<Func<T, TField>> ValueLambda<T, TField>(string fieldName, ParameterExpression parameter)
        {
            return  
            Expression.Lambda<Func<T,  TField>>(Expression.Property(parameter, fieldName), parameter);
        }

        public static Expression<Func<T,  TField>> NullAbleValueLambda<T, TField>(string fieldName)
        {
            var parameter = Expression.Parameter(typeof(T), "el");
            return NullAbleValueLambda<T, TField>(fieldName, parameter);
        }

        /// <summary>
        /// Reads fieldName and then its Value, for example el.Date.Value for a DateTime? property.
        /// TField must therefore be the underlying type, DateTime, and not DateTime?.
        /// </summary>
        public static Expression<Func<T,  TField>> NullAbleValueLambda<T, TField>(string fieldName, ParameterExpression parameter)
        {
            return
            Expression.Lambda<Func<T, TField>>(
                Expression.Property(Expression.Property(parameter, fieldName), StandartTypeFields.NullAbleValue), parameter);
        }

        public static ParameterExpression ParamExpression<T>()
        {
            return Expression.Parameter(typeof(T), "el");
        }

        /// <summary>
        /// Property names passed to Expression.Property when reading standard members of Nullable
        /// and DateTime values.
        /// </summary>
        public class StandartTypeFields
        {
            public static readonly string NullAbleValue = "Value";
            
            public static readonly string DateTimeMonth = "Month";

            public static readonly string DateTimeDay = "Day";
        }
    }
}
