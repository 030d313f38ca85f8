/*
 * Translates CAML query XML into FilterField items: a comparison element maps by its lowercased
 * local name to an Operator, with the FieldRef Name attribute as the field and the Value text as
 * the filter value. ExpressionFilter walks the tree recursively and flattens And elements into one
 * list, which ApplyFilters then combines as AND.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Operator = FilterBuildOperators.ExcelFilters.Operator;
using LogicalOperator = FilterBuildOperators.ExcelFilters.LogicalOperator;

namespace FilterBuildOperators
{
    public class CamlToLinqConvertor
    {
        /// <summary>
        /// Keys must be lowercase because lookups lowercase the element name first; names without
        /// an entry are rejected by ToOperator.
        /// </summary>
        private static readonly Dictionary<string, Operator> _mapCamlOperator = new Dictionary<string, Operator>
        {
            {"eq", Operator.Equal},
            {"lt", Operator.Less},
            {"leq", Operator.LessOrEqual},
            {"gt",Operator.Greater},
            {"geq",Operator.GreaterOrEqual},
            {"beginwith",Operator.StartsWith},
            {"contains",Operator.Contains},
            {"neq",Operator.NotEqual}
        };

        public static FilterField ToFilterExpression(XElement camlElement)
        {
            var filterOperator = ToOperator(camlElement);
            // Single throws unless the element has exactly one FieldRef and one Value child, so
            // malformed elements fail here.
            var fieldRefElement = camlElement.Elements(XName.Get("FieldRef")).Single();
            var valueElement = camlElement.Elements(XName.Get("Value")).Single();
            return new FilterField
            {
                FieldName = ToFieldName(fieldRefElement),
                Filter = new Filter(filterOperator, valueElement.Value)
            }; 
        }

        public static string ToFieldName(XElement fieldRef)
        {
            return fieldRef.Attribute(XName.Get("Name")).Value;
        }

        public static Operator ToOperator(XElement camlElement)
        {
            var operatorName = camlElement.Name.LocalName.ToLower();
            if (!IsSimpleOperator(operatorName))
                throw new System.InvalidCastException(string.Format("Не найдено сопоставление с caml оператором {0}", operatorName));
            return _mapCamlOperator[operatorName];
        }

        private static bool IsSimpleOperator(string operatorName)
        {
            return _mapCamlOperator.ContainsKey(operatorName.ToLower());
        }


        /// <summary>
        /// For &lt;And&gt;&lt;Eq/&gt;&lt;Gt/&gt;&lt;/And&gt; the result holds two FilterField
        /// items, and nested And levels are flattened the same way. An Or element throws before any
        /// child is converted, because Select is lazy and ToList runs only after the check; a leaf
        /// that is not a mapped comparison throws from ToOperator.
        /// </summary>
        public IEnumerable<FilterField> ExpressionFilter<T>(XElement camlElement)
        {
            var filters = new List<FilterField>();
            if (ExcelFilters.IsLogicalOperator(camlElement.Name.LocalName))
            {
                var complexSelector = camlElement.Elements().Select(el => ExpressionFilter<T>(el));
                var @operator = ExcelFilters.LogicalOperatorFromName(camlElement.Name.LocalName);
                if (@operator == LogicalOperator.Or)
                    throw new System.NotImplementedException("Реализация рассчитана только на оператор And");
                filters = complexSelector.SelectMany(el => el).ToList();
            }
            else
            {
                filters.Add(ToFilterExpression(camlElement));
                
            }

            return filters;
        }


    }
}
