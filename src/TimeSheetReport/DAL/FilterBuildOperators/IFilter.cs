/*
 * Gives any filter holder, such as FilterField, one Filter that can be read and replaced.
 */
namespace FilterBuildOperators
{
    public interface IFilter
    {
        Filter Filter { get;
            set;
        }
    }


}
