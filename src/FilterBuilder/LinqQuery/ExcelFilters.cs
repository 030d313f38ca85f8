/*
 * Defines the filter operator vocabulary: the Operator and LogicalOperator enums, a display label
 * for each Operator, the subset that works on text, and which operators are offered for a given
 * DbType. Label lookups assume OperatorNames lists one label per Operator in declaration order,
 * since the array index is cast straight to the enum value.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace FilterBuildOperators
{
    public class ExcelFilters
    {
        public enum Operator
        {
            Equal = 0,
            NotEqual,
            Greater,
            GreaterOrEqual,
            Less,
            LessOrEqual,
            StartsWith,
            EndsWith,
            NotEndsWith,
            Contains,
            NotContains
        }

        public enum LogicalOperator
        {
            And = 0,
            Or = 1
        }

        /// <summary>
        /// Entry i must be the label of the Operator whose value is i, so adding or reordering an
        /// enum member needs the same change here.
        /// </summary>
        public static readonly string[] OperatorNames =
                    {
                        "равно",
                        "не равно",
                        "больше",
                        "больше или равно",
                        "меньше",
                        "меньше или равно",
                        "начинается с",
                        "заканчивается на",
                        "не заканчивается на",
                        "содержит",
                        "не содержит"
                    };

        public static readonly Operator[] StringOperators = {
                                                     Operator.Contains,
                                                     Operator.EndsWith,
                                                     Operator.StartsWith,
                                                     Operator.NotEndsWith,
                                                     Operator.NotContains
                                                 };

        /// <summary>
        /// Matches the label exactly and case-sensitively, then casts its index to Operator; an
        /// unknown label throws ArgumentException.
        /// </summary>
        public static Operator FromName(string name)
        {
            var operatorIndex = Array.IndexOf(OperatorNames, name);
            if (operatorIndex == -1) throw new ArgumentException(string.Format("Не корректное имя фильтра {0}", name));
            return (Operator)operatorIndex;
        }

        public static bool IsStringOperator(Operator @operator)
        {
            return Array.IndexOf(StringOperators, @operator) >= 0;
        }

        public static string ToOperatorName(Operator el)
        {
            return OperatorNames[(int)el];
        }


        /// <summary>
        /// Boolean and Int32 allow only Equal, DateTime and Time get the six non-string operators,
        /// String gets the five string operators, and any other DbType throws.
        /// </summary>
        public static IEnumerable<Operator> OperatorsByType(DbType dbType)
        {
            switch (dbType)
            {
                case DbType.Boolean:
                case DbType.Int32:
                    return new[] { Operator.Equal };
                case DbType.DateTime:
                case DbType.Time:
                    return Enum.GetValues(typeof(Operator)).Cast<Operator>().Where(el => !IsStringOperator(el));
                case DbType.String:
                    return Enum.GetValues(typeof(Operator)).Cast<Operator>().Where(el => IsStringOperator(el));
                default:
                    throw new ArgumentException("Не ожиданный тип данных", "DbType");
            }
        }

        public static LogicalOperator LogicalOperatorFromName(string name)
        {
            return (LogicalOperator)Enum.Parse(typeof(LogicalOperator), name, true);
        }

        /// <summary>
        /// True whenever Enum.Parse succeeds. Parsing here ignores case and also accepts numeric
        /// strings, so "and", "OR" and "1" all count.
        /// </summary>
        public static bool IsLogicalOperator(string name)
        {
            try
            {
                Enum.Parse(typeof(LogicalOperator), name,true);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
    }
}
