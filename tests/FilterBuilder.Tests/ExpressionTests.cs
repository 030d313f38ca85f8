/*
 * Checks the expression side of the library against the five sample rows from Row.All. It covers
 * operator names and per-type operator lists in ExcelFilters, predicates from
 * ConvertorToLinq.Convert, and the date and string helpers of StandartFilters. It also covers
 * field comparisons composed with FilterExpressionBuilder and ConvertorToLinq.Combine, and
 * month-day date comparison. Each test builds an expression, runs it through Queryable.Where and
 * compares the surviving names in source order.
 */
using System;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using FilterBuildOperators;
using Xunit;
using Operator = FilterBuildOperators.ExcelFilters.Operator;
using LogicalOperator = FilterBuildOperators.ExcelFilters.LogicalOperator;

namespace FilterBuilder.Tests
{
    public class ExpressionTests
    {
        [Fact]
        public void ExcelFiltersMapsNamesAndOffersOperatorsByType()
        {
            Assert.Equal(Operator.NotContains, ExcelFilters.FromName("не содержит"));
            Assert.Equal("больше или равно", ExcelFilters.ToOperatorName(Operator.GreaterOrEqual));
            // Text fields get only the five pattern operators, with no Equal, while dates get the
            // six comparison operators and Int32 gets only Equal.
            Assert.Equal(new[] { Operator.StartsWith, Operator.EndsWith, Operator.NotEndsWith, Operator.Contains, Operator.NotContains },
                ExcelFilters.OperatorsByType(DbType.String));
            Assert.Equal(new[] { Operator.Equal, Operator.NotEqual, Operator.Greater, Operator.GreaterOrEqual, Operator.Less, Operator.LessOrEqual },
                ExcelFilters.OperatorsByType(DbType.DateTime));
            Assert.Equal(new[] { Operator.Equal }, ExcelFilters.OperatorsByType(DbType.Int32));
        }

        [Fact]
        public void ExcelFiltersRejectsUnknownNameAndType()
        {
            Assert.Throws<ArgumentException>(() => ExcelFilters.FromName("примерно"));
            // Guid has no operator list, so asking for one throws.
            Assert.Throws<ArgumentException>(() => ExcelFilters.OperatorsByType(DbType.Guid));
        }

        [Fact]
        public void ConvertBuildsPredicateFromTypedSelectorAndFormattedStringOperator()
        {
            var convertor = new ConvertorToLinq();

            var lessHours = convertor.Convert<Row, int>(el => el.Hours, new Filter(Operator.Less, 40));
            // The third argument formats the value: "nn" becomes "nna", which only Anna ends with,
            // while a bare "nn" would match no name.
            var endsWith = convertor.Convert<Row, string>(el => el.Name, new Filter(Operator.EndsWith, "nn", "{0}a"));
            // Contains works on an int? field by its text: only Andrei's 3 contains "3", and
            // Alla's null Overtime matches nothing.
            var overtimeText = convertor.Convert<Row, int?>(el => el.Overtime, new Filter(Operator.Contains, "3"));

            Assert.Equal(new[] { "Andrei" }, Row.Names(Row.All().Where(lessHours)));
            Assert.Equal(new[] { "Anna" }, Row.Names(Row.All().Where(endsWith)));
            Assert.Equal(new[] { "Andrei" }, Row.Names(Row.All().Where(overtimeText)));
        }

        [Fact]
        public void StandartFiltersFilterByDateRangeAndByString()
        {
            var inRange = StandartFilters.FilterByDate<Row>(Row.D("2024-01-01"), Row.D("2024-02-29"), "Date");
            var byName = StandartFilters.FilterByString<Row>("Boris", "Name");

            // Anna on 2024-01-31 and Andrei on 2024-02-01 fall inside the range, while Anton from
            // 2023 and the March rows fall outside.
            Assert.Equal(new[] { "Anna", "Andrei" }, Row.Names(Row.All().Where(inRange)));
            Assert.Equal(new[] { "Boris" }, Row.Names(Row.All().Where(byName)));
        }

        [Fact]
        public void StandartFiltersLeaveOpenEndsOfDateRange()
        {
            var fromBegin = StandartFilters.FilterByDate<Row>(Row.D("2024-03-01"), DateTime.MinValue, "Date");
            var toEnd = StandartFilters.FilterByNullableDate<Row>(DateTime.MinValue, Row.D("2024-02-05"), "Closed");

            // DateTime.MinValue leaves an end open, and the lower bound is inclusive because
            // Alla's date equals 2024-03-01 and is kept.
            Assert.Equal(new[] { "Alla", "Boris" }, Row.Names(Row.All().Where(fromBegin)));
            // Rows without Closed are removed first, and the upper bound is inclusive: Anna,
            // closed exactly on 2024-02-05, stays while Andrei (02-10) and Boris (04-01) go.
            Assert.Equal(new[] { "Anna" }, Row.Names(Row.All().Where(el => el.Closed != null).Where(toEnd)));
            // With both ends open, or with an empty search string, no filter is produced at all.
            Assert.Null(StandartFilters.FilterByDate<Row>(DateTime.MinValue, DateTime.MinValue, "Date"));
            Assert.Null(StandartFilters.FilterByString<Row>("", "Name"));
        }

        [Fact]
        public void FilterExpressionBuilderComparesFieldsJoinedByCombine()
        {
            var builder = new FilterExpressionBuilder<Row>();
            var convertor = new ConvertorToLinq();
            var openOrEarly = convertor.Combine(LogicalOperator.Or, new[]
            {
                builder.IsNull<DateTime?>("Closed"),
                builder.CompareDate("Closed", Expression.LessThan, Row.D("2024-03-01"))
            });
            var filter = convertor.Combine(LogicalOperator.And, new[]
            {
                builder.CompareAmountWithEps("Fact", 1m, Expression.GreaterThan, "Plan"),
                openOrEarly
            });

            // Fact exceeds Plan by more than the 1m margin for Anna (2), Anton (10) and Boris
            // (10), but not for Andrei (0.5) or Alla (no Plan). The Or part, Closed null or before
            // March, then drops Boris, closed in April, leaving Anna and Anton.
            var result = Row.All().Where(builder.ToLambda(filter));

            Assert.Equal(new[] { "Anna", "Anton" }, Row.Names(result));
        }

        [Fact]
        public void GreaterDateTimeByMonthDayLeavesYearOut()
        {
            var sinceMarch15 = StandartFilters.FilterByDate<Row>(
                date => DateExpressionComparers.GreaterDateTimeByMonthDay(date, Expression.Constant(Row.D("2024-03-15"))),
                "Date");

            // The year is ignored, so Anton's 2023-12-20 passes as a December date. Boris on 15
            // March itself is kept, so the same month and day count as passing. Anna, Andrei and
            // Alla fall before 15 March.
            Assert.Equal(new[] { "Anton", "Boris" }, Row.Names(Row.All().Where(sinceMarch15)));
        }
    }
}
