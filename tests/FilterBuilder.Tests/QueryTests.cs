/*
 * Checks BuilderLinqQuery and CamlToLinqConvertor on the sample rows. Grid filters given as
 * strings are converted to field types and joined with And or Or, and filters that cannot be built
 * are skipped and listed in ResetFields. CAML And elements become filter fields that ApplyFilters
 * applies, unsupported CAML throws, and a textual sort spec orders rows. Grids come from the Grid
 * helper, and ResetFields is read from the builder that ran the query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using FilterBuildOperators;
using Xunit;
using Operator = FilterBuildOperators.ExcelFilters.Operator;

namespace FilterBuilder.Tests
{
    public class QueryTests
    {
        /// <summary>
        /// Groups the pairs by field into one FilterFields and creates each list on first use, so
        /// repeating a field adds another filter to the same list in argument order.
        /// </summary>
        private static FilterFields Grid(params (string Field, Filter Filter)[] filters)
        {
            var grid = new FilterFields();
            foreach (var el in filters)
            {
                if (!grid.Filters.ContainsKey(el.Field))
                    grid.Filters[el.Field] = new List<Filter>();
                grid.Filters[el.Field].Add(el.Filter);
            }
            return grid;
        }

        [Fact]
        public void ApplyFiltersConvertsStringValuesAndJoinsAllFiltersWithAnd()
        {
            var grid = Grid(
                ("Name", new Filter(Operator.StartsWith, "A")),
                ("Hours", new Filter(Operator.Equal, "40")),
                ("Overtime", new Filter(Operator.Greater, "1")),
                ("Date", new Filter(Operator.GreaterOrEqual, "2024-01-01")));
            var builder = new BuilderLinqQuery();

            var result = builder.ApplyFilters(Row.All(), new IFilterFields[] { grid });

            // StartsWith A leaves Anna, Anton, Andrei and Alla. Hours 40 drops Andrei, and
            // Overtime > 1 drops Alla, whose Overtime is null. The date bound then drops Anton
            // from 2023, so only Anna meets all four.
            Assert.Equal(new[] { "Anna" }, Row.Names(result));
            Assert.Empty(builder.ResetFields);
        }

        [Fact]
        public void ApplyFiltersSkipsAndNamesFiltersThatCannotBeBuilt()
        {
            var grid = Grid(
                ("Hours", new Filter(Operator.Equal, "сорок")),
                ("Missing", new Filter(Operator.Equal, "x")),
                ("Name", new Filter(Operator.Equal, "Anna")));
            var builder = new BuilderLinqQuery();

            var result = builder.ApplyFilters(Row.All(), new IFilterFields[] { grid });

            Assert.Equal(new[] { "Anna" }, Row.Names(result));
            // "сорок" cannot become an int and Row has no Missing property, so both are reported
            // in grid order while the Name filter still applies.
            Assert.Equal(new[] { "Hours", "Missing" }, builder.ResetFields.Select(el => el.Key));
            Assert.All(builder.ResetFields, el => Assert.Contains("Exception", el.Value));
        }

        [Fact]
        public void ApplyFiltersOrJoinsFiltersWithOr()
        {
            var grid = Grid(
                ("Name", new Filter(Operator.Equal, "Anna")),
                ("Name", new Filter(Operator.StartsWith, "B")));

            var result = new BuilderLinqQuery().ApplyFiltersOr(Row.All(), new IFilterFields[] { grid });

            // Two filters on one field are joined by Or: Anna matches by Equal and Boris by
            // StartsWith B.
            Assert.Equal(new[] { "Anna", "Boris" }, Row.Names(result));
        }

        [Fact]
        public void ApplyFiltersOrResetsFieldThatIsNoStringAndLeavesQuery()
        {
            var rows = Row.All();
            var builder = new BuilderLinqQuery();

            var result = builder.ApplyFiltersOr(rows, new IFilterFields[] { Grid(("Hours", new Filter(Operator.Equal, "40"))) });

            // Hours is an int field, so ApplyFiltersOr drops it and returns the very same query
            // object rather than a wrapped one.
            Assert.Same(rows, result);
            Assert.Equal(new[] { "Hours" }, builder.ResetFields.Select(el => el.Key));
        }

        [Fact]
        public void CamlAndGivesFilterFieldsThatApplyFiltersApplies()
        {
            var caml = XElement.Parse(
                "<And><Eq><FieldRef Name='Hours' /><Value>40</Value></Eq>" +
                "<Lt><FieldRef Name='Date' /><Value>2024-02-01</Value></Lt></And>");

            var filters = new CamlToLinqConvertor().ExpressionFilter<Row>(caml);
            var result = new BuilderLinqQuery().ApplyFilters(Row.All(), filters);

            // Hours 40 keeps Anna, Anton, Alla and Boris, and Date before 2024-02-01 then keeps
            // Anna (01-31) and Anton (2023). These Value elements carry no Type attribute.
            Assert.Equal(new[] { "Anna", "Anton" }, Row.Names(result));
        }

        [Fact]
        public void CamlOrAndUnknownElementThrow()
        {
            var convertor = new CamlToLinqConvertor();

            Assert.Throws<NotImplementedException>(() => convertor.ExpressionFilter<Row>(XElement.Parse(
                "<Or><Eq><FieldRef Name='Hours' /><Value>40</Value></Eq>" +
                "<Eq><FieldRef Name='Hours' /><Value>32</Value></Eq></Or>")));
            // Or joins are not converted at all, and IsNull is also rejected, here with a cast
            // failure.
            Assert.Throws<InvalidCastException>(() => convertor.ExpressionFilter<Row>(XElement.Parse(
                "<IsNull><FieldRef Name='Closed' /></IsNull>")));
        }

        [Fact]
        public void SortOrdersByDescendingThenAscendingKey()
        {
            var result = BuilderLinqQuery.Sort(Row.All(), "Hours desc, Name");

            // The four 40-hour rows come first in name order Alla, Anna, Anton, Boris, followed by
            // Andrei with 32.
            Assert.Equal(new[] { "Alla", "Anna", "Anton", "Boris", "Andrei" }, Row.Names(result));
        }
    }
}
