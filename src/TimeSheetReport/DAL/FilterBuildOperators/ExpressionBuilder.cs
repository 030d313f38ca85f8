using System;
using System.Linq.Expressions;
using System.Linq;
namespace FilterBuildOperators
{
    public  class ExpressionBuilder
    {
        public  static Expression<Func<T, bool>> Lambda<T, TField>(Func<Expression, Expression> getCompareExpr,Expression<Func<T, TField>> getValue)
        {
            var getInvization =
                    Expression.Invoke(getValue,
                                      getValue.Parameters.ToArray());


            var compareExpr = getCompareExpr(getInvization);

            if (compareExpr == null)
                return null;


            return Expression.Lambda<Func<T, bool>>(compareExpr, getValue.Parameters);
        }

        public static Expression<Func<T, TField>> ValueLambda<T, TField>(string fieldName)
        {
            var paramGreeting = Expression.Parameter(typeof(T), "el");
            return ValueLambda<T, TField>(fieldName, paramGreeting);
        }

        public static Expression<Func<T, TField>> ValueLambda<T, TField>(string fieldName, ParameterExpression paramGreeting)
        {
            return  
            Expression.Lambda<Func<T,  TField>>(Expression.Property(paramGreeting, fieldName), paramGreeting);
        }

        public static Expression<Func<T,  TField>> NullAbleValueLambda<T, TField>(string fieldName)
        {
            var paramGreeting = Expression.Parameter(typeof(T), "el");
            return NullAbleValueLambda<T, TField>(fieldName, paramGreeting);
        }

        public static Expression<Func<T,  TField>> NullAbleValueLambda<T, TField>(string fieldName, ParameterExpression paramGreeting)
        {
            return
            Expression.Lambda<Func<T, TField>>(
                Expression.Property(Expression.Property(paramGreeting, fieldName), StandartTypeFields.NullAbleValue), paramGreeting);
        }

        public static ParameterExpression ParamExpression<T>()
        {
            return Expression.Parameter(typeof(T), "el");
        }

        public class StandartTypeFields
        {
            public static readonly string NullAbleValue = "Value";
            
            public static readonly string DateTimeMonth = "Month";

            public static readonly string DateTimeDay = "Day";
        }
    }
}
