using System;
using System.Linq.Expressions;

namespace FilterBuildOperators
{
    public class FilterExpressionBuilder<T>
    {
        public delegate Expression Comparison(Expression left, Expression right);

        private readonly ParameterExpression _paramExression;

        public ParameterExpression ParameterExpression
        {
            get { return _paramExression; }
        }

        public FilterExpressionBuilder()
        {
            _paramExression = ExpressionBuilder.ParamExpression<T>();
        }


        public Expression<Func<T, bool>> ToLambda(Expression noOrder)
        {
            return  Expression.Lambda<Func<T, bool>>(noOrder, _paramExression);
        }

        private Expression CompareWithNull<Type>(string fieldName, Comparison compare)
        {

            var field = ExpressionBuilder.ValueLambda<T, Type>(fieldName, _paramExression);

            return compare(field.Body, Expression.Constant(null));
        }

        public Expression CompareDate(string leftField, Comparison compare, string rightField)
        {
            var left = ExpressionBuilder.ValueLambda<T, DateTime?>(leftField, _paramExression);
            var right = ExpressionBuilder.ValueLambda<T, DateTime?>(rightField, _paramExression);
            return compare(left.Body, right.Body);
        }

        public Expression CompareDate(string Field, Comparison compare, DateTime dateTime)
        {
            var field = ExpressionBuilder.ValueLambda<T, DateTime?>(Field, _paramExression);
           
            var ParamDate = Expression.Constant(dateTime);
            
            return compare(field.Body, Expression.Convert(ParamDate,typeof(DateTime?)));
        }
        
        public Expression CompareAmountWithEps(string leftField, decimal? eps, Comparison compare, string rightField)
        {
            var left = ValueLambda<decimal?>(leftField);
            var right = ValueLambda<decimal?>(rightField);
            var constEps = Expression.Constant(eps,typeof (decimal?));
            var leftWithBetEps = Expression.Subtract(left.Body, constEps);
            return compare(leftWithBetEps, right.Body);
        }

        public Expression<Func<T, S>> ValueLambda<S>(string field)
        {
           return ExpressionBuilder.ValueLambda<T, S>(field, _paramExression);
        }

        public Expression CompareAmount(string leftField, Comparison compare, string rightField)
        {
            var left = ValueLambda<decimal?>(leftField);
            var right = ValueLambda<decimal?>(rightField);
            return compare(left.Body, right.Body);
        }

        public Expression IsNull<Type>(string fieldName)
        {
            return CompareWithNull<Type>(fieldName, Expression.Equal);
        }

        public Expression IsNotNull<Type>(string fieldName)
        {
            return CompareWithNull<Type>(fieldName, Expression.NotEqual);
        }

        public Expression<Func<T0, TField>> NullAbleValueLambda<T0,TField>(string fieldName)
        {
            return Expression.Lambda<Func<T0, TField>>(
            Expression.Property(Expression.Property(ParameterExpression, fieldName), ExpressionBuilder.StandartTypeFields.NullAbleValue), ParameterExpression);
        }
    }
}
