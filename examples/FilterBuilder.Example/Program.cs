/*
 * Runs three demonstrations over four in-memory employees and prints each result under a Russian
 * title. First a grid of per-field filters goes through BuilderLinqQuery.ApplyFilters. Then a CAML
 * And element is turned into filter fields by CamlToLinqConvertor and applied the same way.
 * Finally the rows are ordered from a textual sort spec. The first builder is read again after
 * ApplyFilters to list the fields it could not apply, so ResetFields must come from the same
 * instance that ran the query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using FilterBuildOperators;

namespace FilterBuilder.Example
{
    public class Employee
    {
        public string Name { get; set; }
        public int Hours { get; set; }
        public DateTime Hired { get; set; }

        public override string ToString()
        {
            // Pads the name left-aligned to 8 characters and the hours right-aligned to 3, e.g.
            // "Петров    32 2022-07-15".
            return string.Format("{0,-8} {1,3} {2:yyyy-MM-dd}", Name, Hours, Hired);
        }
    }

    public static class Program
    {
        public static void Main()
        {
            var rows = new List<Employee>
            {
                new Employee { Name = "Иванов", Hours = 40, Hired = new DateTime(2020, 3, 1) },
                new Employee { Name = "Петров", Hours = 32, Hired = new DateTime(2022, 7, 15) },
                new Employee { Name = "Иванова", Hours = 24, Hired = new DateTime(2023, 1, 10) },
                new Employee { Name = "Сидоров", Hours = 40, Hired = new DateTime(2019, 11, 5) }
            }.AsQueryable();

            var grid = new FilterFields();
            grid.Filters["Name"] = new List<Filter> { new Filter(ExcelFilters.FromName("начинается с"), "Иван") };
            // The text cannot be parsed as an integer for Hours, so this filter is dropped and
            // reported in ResetFields instead of being applied.
            grid.Filters["Hours"] = new List<Filter> { new Filter(ExcelFilters.Operator.Equal, "сорок") };
            var builder = new BuilderLinqQuery();
            // Only the Name filter takes effect, leaving Иванов and Иванова.
            Print("Имя начинается с \"Иван\" (часы \"сорок\" не применены):",
                builder.ApplyFilters(rows, new IFilterFields[] { grid }));
            foreach (var reset in builder.ResetFields)
                Console.WriteLine("Сброшено поле {0}: {1}", reset.Key, reset.Value.Split('\n')[0]);

            var caml = XElement.Parse(
                "<And>" +
                "<Eq><FieldRef Name='Hours' /><Value Type='Integer'>40</Value></Eq>" +
                "<Geq><FieldRef Name='Hired' /><Value Type='DateTime'>2020-01-01</Value></Geq>" +
                "</And>");
            var camlFilters = new CamlToLinqConvertor().ExpressionFilter<Employee>(caml);
            // Hours = 40 keeps Иванов and Сидоров, and Hired >= 2020-01-01 then drops Сидоров,
            // hired in 2019, leaving Иванов.
            Print("CAML: Hours = 40 и Hired >= 2020-01-01:", new BuilderLinqQuery().ApplyFilters(rows, camlFilters));

            // The 40-hour rows come first with Иванов before Сидоров by name, then Петров at 32
            // and Иванова at 24.
            Print("Сортировка \"Hours desc, Name\":", BuilderLinqQuery.Sort(rows, "Hours desc, Name"));
        }

        private static void Print(string title, IQueryable<Employee> rows)
        {
            Console.WriteLine(title);
            foreach (var row in rows)
                Console.WriteLine("  " + row);
        }
    }
}
