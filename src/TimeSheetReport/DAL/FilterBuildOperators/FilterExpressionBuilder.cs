/*
 * Builds predicate bodies over elements of type T that all use one parameter, created in the
 * constructor. Because they share it, bodies from different methods can be joined with And or Or
 * and wrapped once by ToLambda. Each Compare method reads properties through
 * ExpressionBuilder.ValueLambda with that parameter. It then passes the bodies to a Comparison
 * delegate such as Expression.Equal, which chooses the operator. The parameter is the only state
 * the class holds.
 */
using System;
using System.Linq.Expressions;

namespace FilterBuildOperators
{
    public class FilterExpressionBuilder<T>
    {
        /// <summary>
        /// Has the same shape as Expression factory methods such as Expression.GreaterThan, so
        /// those methods can be passed directly.
        /// </summary>
        public delegate Expression Comparison(Expression left, Expression right);

        private readonly ParameterExpression _paramExpression;

        public ParameterExpression ParameterExpression
        {
            get { return _paramExpression; }
        }

        public FilterExpressionBuilder()
        {
            _paramExpression = ExpressionBuilder.ParamExpression<T>();
        }


        /// <summary>
        /// body must be built from this instance's ParameterExpression; a body that refers to a
        /// different parameter cannot be compiled.
        /// </summary>
        public Expression<Func<T, bool>> ToLambda(Expression body)
        {
            return  Expression.Lambda<Func<T, bool>>(body, _paramExpression);
        }

        private Expression CompareWithNull<TField>(string fieldName, Comparison compare)
        {

            var field = ExpressionBuilder.ValueLambda<T, TField>(fieldName, _paramExpression);

            return compare(field.Body, Expression.Constant(null));
        }

        public Expression CompareDate(string leftField, Comparison compare, string rightField)
        {
            var left = ExpressionBuilder.ValueLambda<T, DateTime?>(leftField, _paramExpression);
            var right = ExpressionBuilder.ValueLambda<T, DateTime?>(rightField, _paramExpression);
            return compare(left.Body, right.Body);
        }

        public Expression CompareDate(string fieldName, Comparison compare, DateTime dateTime)
        {
            var field = ExpressionBuilder.ValueLambda<T, DateTime?>(fieldName, _paramExpression);
           
            // The constant is converted to DateTime? so that both operands have the same type,
            // which the comparison factories require. The field itself must be a DateTime?
            // property.
            return compare(field.Body, Expression.Convert(Expression.Constant(dateTime),typeof(DateTime?)));
        }
        
        /// <summary>
        /// Builds compare(left - eps, right). For example, left 10.05, eps 0.1 and right 10 with
        /// GreaterThan give 9.95 &gt; 10, which is false. The subtraction is lifted, so a null eps
        /// or a null left value gives a null difference.
        /// </summary>
        public Expression CompareAmountWithEps(string leftField, decimal? eps, Comparison compare, string rightField)
        {
            var left = ValueLambda<decimal?>(leftField);
            var right = ValueLambda<decimal?>(rightField);
            var constEps = Expression.Constant(eps,typeof (decimal?));
            var leftMinusEps = Expression.Subtract(left.Body, constEps);
            return compare(leftMinusEps, right.Body);
        }

        public Expression<Func<T, TField>> ValueLambda<TField>(string field)
        {
           return ExpressionBuilder.ValueLambda<T, TField>(field, _paramExpression);
        }

        /// <summary>
        /// Both fields must be decimal? properties, or building the typed selector fails.
        /// </summary>
        public Expression CompareAmount(string leftField, Comparison compare, string rightField)
        {
            var left = ValueLambda<decimal?>(leftField);
            var right = ValueLambda<decimal?>(rightField);
            return compare(left.Body, right.Body);
        }

        public Expression IsNull<TField>(string fieldName)
        {
            return CompareWithNull<TField>(fieldName, Expression.Equal);
        }

        public Expression IsNotNull<TField>(string fieldName)
        {
            return CompareWithNull<TField>(fieldName, Expression.NotEqual);
        }

        /// <summary>
        /// The lambda uses this builder's parameter of type T, so T0 must be a type
        /// Expression.Lambda accepts for that parameter. TField is the type of the Value property,
        /// for example DateTime.
        /// </summary>
        public Expression<Func<T0, TField>> NullAbleValueLambda<T0,TField>(string fieldName)
        {
            return Expression.Lambda<Func<T0, TField>>(
            Expression.Property(Expression.Property(ParameterExpression, fieldName), ExpressionBuilder.StandartTypeFields.NullAbleValue), ParameterExpression);
        }
    }
}
