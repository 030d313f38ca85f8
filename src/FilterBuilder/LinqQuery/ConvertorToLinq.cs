/*
 * Builds LINQ expression trees from Filter objects. A field selector lambda is wrapped in an
 * Invoke, GetFilterValue turns the filter value into a constant typed to match the field, and
 * ExpressionFabric joins the two with the comparison or string method the operator selects.
 * Convert wraps the result back into a Func<TSource, bool> over the selector's own parameter,
 * while ConvertToExpression returns the bare body so that several bodies can be folded by Combine
 * into one AND or OR predicate.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Management.Instrumentation;
using Operator = FilterBuildOperators.ExcelFilters.Operator;
using LogicalOperator = FilterBuildOperators.ExcelFilters.LogicalOperator;

namespace FilterBuildOperators
{
    public class ConvertorToLinq
    {
        public Expression<Func<TSource, bool>> Convert<TSource, T>(Expression<Func<TSource, T>> field, Filter filter)
        {
            return Convert<TSource>(field, filter);
        }

        public Expression<Func<TSource, bool>> Convert<TSource>(LambdaExpression field, Filter filter)
        {
            // Invoking the selector with its own parameters keeps the body bound to that same
            // parameter, so ToTypedExpession can reuse it; e.g. x => x.Age with Greater 18 becomes
            // x => Invoke(x => x.Age, x) > 18.
            var fieldSelector = Expression.Invoke(field, field.Parameters.ToArray());
            var fieldFilter = ConvertFilter<TSource>(fieldSelector, filter);
            return ToTypedExpession<TSource>(field, fieldFilter);
        }

        /// <summary>
        /// The body still refers to the selector's parameter, so any lambda later built around it
        /// must use that same ParameterExpression.
        /// </summary>
        public Expression ConvertToExpression<TSource>(LambdaExpression field, Filter filter)
        {
            var fieldSelector = Expression.Invoke(field, field.Parameters.ToArray());
            return ConvertFilter<TSource>(fieldSelector, filter);
        }

        public static object GetDefault(Type type)
        {
            // e.g. 0 for int, false for bool, null for string or any class.
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        }

        public Expression ConvertFilter<TSource>(Expression fieldSelector, Filter filter)
        {
            var constValue = GetFilterValue<TSource>(fieldSelector, filter);
            return ExpressionFabric<TSource>(filter.Operator, fieldSelector, constValue);
        }

        /// <summary>
        /// Produces the right-hand constant. For string operators the value is rendered as text.
        /// For other operators a value whose type differs from the field type is converted: "42"
        /// for an int field goes through the int TypeConverter to 42, and null becomes string.Empty
        /// for a string field or the type default such as 0.
        /// </summary>
        private static Expression GetFilterValue<TSource>(Expression fieldSelector, Filter filter)
        {
            var value = filter.Value;
            if (filter.IsStringCompairOperator())
                value = string.IsNullOrEmpty(filter.Format) ? string.Concat(value) : string.Format(filter.Format, value);
            // The type comes from the original value, not the formatted one.
            var valueType = filter.Value == null ? null : filter.Value.GetType();
            var fieldType = fieldSelector.Type;

            if (!filter.IsStringCompairOperator() && valueType != fieldType)
            {
                if (value == null) value = fieldType == typeof (string) ? string.Empty : GetDefault(fieldType);
                else
                {
                    var converter = TypeDescriptor.GetConverter(fieldType);
                    if (converter == null) throw new InstanceNotFoundException(string.Format("Не найден конвертор для {0}", fieldType));
                    if (!converter.CanConvertFrom(valueType))
                        throw new FormatException(string.Format("Не возможно провести преобразование из {0} в {1}", valueType,
                            fieldType));
                    if (valueType == typeof (string))
                    {
                        if (converter.CanConvertFrom(valueType))
                            value = converter.ConvertFromString((string)value);
                        else
                        {
                            var valueParseMethod = valueType.GetMethod("Parse", new[] {typeof (string)});
                            if (valueParseMethod != null)
                                value = valueParseMethod.Invoke(value, new object[] {});
                            else
                                throw new FormatException(string.Format("Не найден конвертер из строки в {0}", valueType));
                        }
                    }
                    else if (fieldType.IsGenericType)
                    {
                        // For Nullable<> fields the value is only checked for convertibility and
                        // left as it is, and the Constant below types it as the nullable; any
                        // other generic field type is rejected.
                        if (fieldType.FullName.Contains("System.Nullable"))
                        {
                            var nullableConverter = new NullableConverter(fieldType);
                            if (!nullableConverter.CanConvertFrom(valueType))
                                throw new NotImplementedException(string.Format("Не предусмотренное преобразование из {1} в Generic тип {0}", fieldType, valueType));
                        }
                        else
                            throw new NotImplementedException(string.Format("Не предусмотренный Generic тип {0}", fieldType));
                    }
                    else
                        value = converter.ConvertTo(value, fieldType);
                }
            }
            // The constant is typed string for string operators and as the field type otherwise,
            // so Equal and the ordering comparisons get operands of matching type.
            return Expression.Constant(value, filter.IsStringCompairOperator() ? typeof (string) : fieldType);
        }

        /// <summary>
        /// Negated string operators reuse their positive form under Not; an operator not in the
        /// switch throws ArgumentException.
        /// </summary>
        public static Expression ExpressionFabric<TSource>(Operator filterOperator, Expression fieldSelector, Expression constValue)
        {
            Expression callMethod = null;
            switch(filterOperator)
            {
                case Operator.StartsWith:
                    callMethod = CallStringMethod<TSource>(Operator.StartsWith.ToString(), fieldSelector, constValue);
                    break;
                case Operator.EndsWith:
                    callMethod = CallStringMethod<TSource>(Operator.EndsWith.ToString(), fieldSelector, constValue);
                    break;
                case Operator.NotEndsWith:
                    callMethod = Expression.Not(ExpressionFabric<TSource>(Operator.EndsWith, fieldSelector, constValue));
                    break;
                case Operator.Contains:
                    callMethod = CallStringMethod<TSource>(Operator.Contains.ToString(), fieldSelector, constValue);
                    break;
                case Operator.NotContains:
                    callMethod = Expression.Not(ExpressionFabric<TSource>(Operator.Contains, fieldSelector, constValue));
                    break;
                case Operator.Equal:
                    callMethod = Expression.Equal(fieldSelector, constValue);
                    break;
                case Operator.NotEqual:
                    callMethod = Expression.NotEqual(fieldSelector, constValue);
                    break;
                case Operator.Greater:
                    callMethod = Expression.GreaterThan(fieldSelector, constValue);
                    break;
                case Operator.GreaterOrEqual:
                    callMethod = Expression.GreaterThanOrEqual(fieldSelector, constValue);
                    break;
                case Operator.Less:
                    callMethod = Expression.LessThan(fieldSelector, constValue);
                    break;
                case Operator.LessOrEqual:
                    callMethod = Expression.LessThanOrEqual(fieldSelector, constValue);
                    break;
                default:
                    throw new ArgumentException(string.Format("Не предусмотренный оператор {0}", filterOperator));
            }

            return callMethod;
        }

        /// <summary>
        /// Builds p =&gt; p.fieldName for a property or field of TSource, with the parameter named
        /// after the field; an unknown name throws from PropertyOrField.
        /// </summary>
        public static LambdaExpression GetSelector<TSource>(string fieldName)
        {
            var parameter = Expression.Parameter(typeof(TSource), fieldName);
            return Expression.Lambda(Expression.PropertyOrField(parameter, fieldName), parameter);
        }

        public static Expression<Func<TSource, bool>> ToTypedExpession<TSource>(LambdaExpression field, Expression callMethod)
        {
            return
                Expression.Lambda<Func<TSource, bool>>(callMethod, field.Parameters.ToArray());
        }

        /// <summary>
        /// Calls the one-argument string method on the field's ToString(), so non-string fields are
        /// matched by their text: an int field holding 123 with Contains "2" matches. The constant
        /// is also passed through ToString when it is not already a string.
        /// </summary>
        private static MethodCallExpression CallStringMethod<TSource>(string stringFunctionName, Expression fieldSelector, Expression constValue)
        {
            var stringMethodInfo = typeof(string).GetMethod(stringFunctionName, new[] { typeof(string) });
            return Expression.Call(CallToString(fieldSelector), stringMethodInfo,
                                   constValue.Type != typeof(string) ? CallToString(constValue) : constValue);
        }

        private static Expression CallToString(Expression fieldSelector)
        {
            // Looks up the parameterless ToString of the field's own type, so a string field calls
            // String.ToString.
            var toStringMethod = fieldSelector.Type.GetMethod("ToString", new Type[] { });
            return Expression.Call(fieldSelector, toStringMethod);
        }


        private static Func<Expression, Expression, Expression> ToExpressionCreator(LogicalOperator logicalOperator)
        {
            switch (logicalOperator)
            {
                case LogicalOperator.And:
                    return Expression.AndAlso;
                case LogicalOperator.Or:
                    return Expression.OrElse;
                default:
                    throw new ArgumentException(string.Format("Не предусмотренный логический оператор{0}", logicalOperator));
            }
        }

        /// <summary>
        /// Left fold: children a, b, c give (a op b) op c, a single child is returned as it is, and
        /// an empty sequence yields null.
        /// </summary>
        public Expression Combine(LogicalOperator @operator, IEnumerable<Expression> childs)
        {
            Expression complexExpression = null;
            var expressionCreator = ToExpressionCreator(@operator);
            foreach (var expression in childs)
                complexExpression = complexExpression == null ? expression : expressionCreator(complexExpression, expression);
            return complexExpression;
        }
    }
}
