/*
 * Applies user filters to an IQueryable<T> by turning each Filter into an expression through
 * ConvertorToLinq and adding it to the query, and sorts with a Dynamic LINQ ordering string. A
 * failure on one field never stops the whole query: the failing filter is skipped, and its field
 * name and exception text are recorded in ResetFields, which keeps growing over every call on the
 * same instance. ApplyFilters chains one Where per filter, so the filters combine with AND, while
 * ApplyFiltersOr joins them into a single OR predicate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Linq.Expressions;
using LogicalOperator = FilterBuildOperators.ExcelFilters.LogicalOperator;

namespace FilterBuildOperators
{
    public class BuilderLinqQuery
    {
        #region Properties

        /// <summary>
        /// Pairs of field name and exception text for filters that could not be built or applied;
        /// nothing in this class clears it.
        /// </summary>
        private readonly List<KeyValuePair<string, string>> _resetFields;
        public IEnumerable<KeyValuePair<string, string>> ResetFields { get { return _resetFields; } }

        #endregion


        public BuilderLinqQuery()
        {
            _resetFields = new List<KeyValuePair<string, string>>();
        }

        /// <summary>
        /// Each filter of each field becomes its own Where, so a row must pass all of them; a
        /// filter that throws during conversion or in Where is left out and logged.
        /// </summary>
        public IQueryable<T> ApplyFilters<T>(IQueryable<T> query, IEnumerable<IFilterFields> filterGridViews)
        {
            var convertor = new ConvertorToLinq();
            foreach (var fields in filterGridViews)
                foreach (var field in fields.Filters)
                {
                    var fieldName = field.Key;
                    foreach (var filter in field.Value)
                    {
                        try
                        {
                            var dynamicLambda = convertor.Convert<T>(ConvertorToLinq.GetSelector<T>(fieldName), filter);
                            query = query.Where(dynamicLambda);
                        }
                        catch (Exception ex)
                        {
                            _resetFields.Add(new KeyValuePair<string, string>(fieldName, ex.ToString()));
                        }
                    }
                }
            return query;
        }

        /// <summary>
        /// Builds one expression per filter, folds them with OrElse into a single predicate and
        /// applies it once. When no filter converted, Combine returns null and the query comes back
        /// unchanged.
        /// </summary>
        public IQueryable<T> ApplyFiltersOr<T>(IQueryable<T> query, IEnumerable<IFilterFields> filterGridViews)
        {
            var expressionBuilder = new FilterExpressionBuilder<T>();
            var expressions = GetExpressions(filterGridViews, expressionBuilder);
            var convertor = new ConvertorToLinq();
            var complexExpression = convertor.Combine(LogicalOperator.Or, expressions);
            if (complexExpression != null)
                query = query.Where(expressionBuilder.ToLambda(complexExpression));
            return query;
        }

        /// <summary>
        /// Lazy iterator: conversion happens while Combine enumerates it, so ResetFields entries
        /// appear only then, and a failing filter is logged and skipped with continue rather than
        /// yielded.
        /// </summary>
        private IEnumerable<Expression> GetExpressions<T>(IEnumerable<IFilterFields> filterGridViews,
            FilterExpressionBuilder<T> expressionBuilder)
        {
            var convertor = new ConvertorToLinq();
            foreach (var fields in filterGridViews)
                foreach (var field in fields.Filters)
                {
                    var fieldName = field.Key;
                    foreach (var filter in field.Value)
                    {
                        Expression expression;
                        try
                        {
                            expression = convertor.ConvertToExpression<T>(expressionBuilder.ValueLambda<string>(fieldName), filter);
                        }
                        catch (Exception ex)
                        {
                            _resetFields.Add(new KeyValuePair<string, string>(fieldName, ex.ToString()));
                            continue;
                        }
                        yield return expression;
                    }
                }
        }

        /// <summary>
        /// Same AND chaining as the other overload, but over flat FilterField items such as those
        /// CamlToLinqConvertor.ExpressionFilter returns.
        /// </summary>
        public IQueryable<T> ApplyFilters<T>(IQueryable<T> query, IEnumerable<FilterField> expressionFilter)
        {
            var convertor = new ConvertorToLinq();
            foreach (var filter in expressionFilter)
                try
                {
                    query = query.Where(convertor.Convert<T>(ConvertorToLinq.GetSelector<T>(filter.FieldName), filter.Filter));
                }
                catch (Exception ex)
                {
                    _resetFields.Add(new KeyValuePair<string, string>(filter.FieldName, ex.ToString()));
                }
            return query;
        }

        /// <summary>
        /// The ordering string is parsed by System.Linq.Dynamic.Core, e.g. "Name desc, Id".
        /// </summary>
        public static IQueryable<T> Sort<T>(IQueryable<T> data, string ordering)
        {
            return data.OrderBy(ordering);
        }
    }
}
