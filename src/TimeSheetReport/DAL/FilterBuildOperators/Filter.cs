/*
 * Holds one filter condition: an ExcelFilters operator, the value to compare against and an
 * optional format string. Operator and Format are fixed by the constructor, while Value can be
 * replaced later.
 */
using System;
using System.Linq;

namespace FilterBuildOperators
{
    [Serializable]
    public class Filter
    {
       

        public readonly ExcelFilters.Operator Operator;
        

        public readonly string Format;

        private object _value;

        public object Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }

        /// <summary>
        /// With this overload, Format stays null.
        /// </summary>
        public Filter(ExcelFilters.Operator @operator, object value)
            : this(@operator, value, null)
        {


        }

        public Filter(ExcelFilters.Operator @operator, object value,string format)
            
        {
            
            Operator = @operator;
            Value = value;
            Format = format;
        }

        /// <summary>
        /// True only for StartsWith, EndsWith, NotEndsWith, Contains and NotContains. Every other
        /// operator returns false, so callers can tell text matching apart from other operators.
        /// </summary>
        public bool IsStringCompairOperator()
        {
            return
                new ExcelFilters.Operator[]
                {
                    ExcelFilters.Operator.StartsWith, ExcelFilters.Operator.EndsWith, ExcelFilters.Operator.NotEndsWith,
                    ExcelFilters.Operator.Contains, ExcelFilters.Operator.NotContains
                }.Contains(Operator);
        }
    }

   
}
