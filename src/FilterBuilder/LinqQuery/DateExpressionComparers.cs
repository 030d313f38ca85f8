/*
 * Builds an expression that is true when date1's DateTimeMonth property is greater than date2's,
 * or when the months are equal and date1's DateTimeDay property is greater or equal; no other
 * property is compared. Months 3 and 2 give true, and months 2 and 2 with days 10 and 10 also give
 * true, since the day test uses >=.
 */
using System.Linq.Expressions;

namespace FilterBuildOperators
{
    public class DateExpressionComparers
    {
        public static Expression GreaterDateTimeByMonthDay(Expression date1, Expression date2)
        {
            var greaterMonth = Expression.GreaterThan(
                Expression.Property(date1, ExpressionBuilder.StandartTypeFields.DateTimeMonth),
                Expression.Property(date2, ExpressionBuilder.StandartTypeFields.DateTimeMonth)
                );
            var equalMonths = Expression.Equal(
                Expression.Property(date1, ExpressionBuilder.StandartTypeFields.DateTimeMonth),
                Expression.Property(date2, ExpressionBuilder.StandartTypeFields.DateTimeMonth)
                );
            var greaterDay = Expression.GreaterThanOrEqual(
                Expression.Property(date1, ExpressionBuilder.StandartTypeFields.DateTimeDay),
                Expression.Property(date2, ExpressionBuilder.StandartTypeFields.DateTimeDay)
                );
            var sameMonthGreaterDay = Expression.AndAlso(equalMonths, greaterDay);
            return Expression.OrElse(greaterMonth, sameMonthGreaterDay);
        }
    }
}
