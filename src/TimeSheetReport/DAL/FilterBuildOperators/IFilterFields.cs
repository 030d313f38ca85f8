/*
 * Gives read-only access to lists of filters keyed by field name, as implemented by FilterFields.
 */
using System.Collections.Generic;

namespace FilterBuildOperators
{
    public interface IFilterFields
    {
        Dictionary<string, List<Filter>> Filters { 
            get;
        
        }

    }

    

}
