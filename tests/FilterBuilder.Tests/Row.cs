/*
 * Supplies the five-row sample data shared by both test classes, plus a date parser and a name
 * projection used in assertions. Some nullable fields are empty: Alla has no Overtime, Closed or
 * Plan, and Anton has no Closed. These gaps are what null-handling tests rely on.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FilterBuilder.Tests
{
    public class Row
    {
        public string Name { get; set; }
        public int Hours { get; set; }
        public int? Overtime { get; set; }
        public DateTime Date { get; set; }
        public DateTime? Closed { get; set; }
        public decimal? Plan { get; set; }
        public decimal? Fact { get; set; }

        public static IQueryable<Row> All()
        {
            // Filters keep this order, and tests compare names in it.
            return new List<Row>
            {
                new Row { Name = "Anna", Hours = 40, Overtime = 2, Date = D("2024-01-31"), Closed = D("2024-02-05"), Plan = 100m, Fact = 102m },
                new Row { Name = "Anton", Hours = 40, Overtime = 5, Date = D("2023-12-20"), Plan = 50m, Fact = 60m },
                new Row { Name = "Andrei", Hours = 32, Overtime = 3, Date = D("2024-02-01"), Closed = D("2024-02-10"), Plan = 100m, Fact = 100.5m },
                new Row { Name = "Alla", Hours = 40, Date = D("2024-03-01"), Fact = 10m },
                new Row { Name = "Boris", Hours = 40, Overtime = 4, Date = D("2024-03-15"), Closed = D("2024-04-01"), Plan = 20m, Fact = 30m }
            }.AsQueryable();
        }

        /// <summary>
        /// The invariant culture reads "yyyy-MM-dd" strings the same on any machine, so dates in
        /// the data and in the assertions agree.
        /// </summary>
        public static DateTime D(string isoDate)
        {
            return DateTime.Parse(isoDate, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Keeps query order, so assertions check ordering as well as which rows remain.
        /// </summary>
        public static string[] Names(IQueryable<Row> rows)
        {
            return rows.Select(el => el.Name).ToArray();
        }
    }
}
