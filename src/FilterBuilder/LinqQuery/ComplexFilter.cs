/*
 * Holds two Filter values joined by a LogicalOperator; the fields are readonly and set only by the
 * constructor.
 */
using LogicalOperator = FilterBuildOperators.ExcelFilters.LogicalOperator;

namespace FilterBuildOperators
{
    public class ComplexFilter
    {
        public readonly Filter Left;
        public readonly LogicalOperator Operator;
        public readonly Filter Right;

        public ComplexFilter(Filter left, LogicalOperator @operator, Filter right)
        {
            Left = left;
            Operator = @operator;
            Right = right;
        }
    }
}
