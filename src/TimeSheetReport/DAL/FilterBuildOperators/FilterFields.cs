/*
 * Maps each field name to the list of filters applied to it. The map starts as an empty dictionary
 * and is read-only through IFilterFields, though this class also lets callers replace it.
 */
using System.Collections.Generic;
using System.Xml.Serialization;


namespace FilterBuildOperators
{
    public class FilterFields:IFilterFields 
    {
        private Dictionary<string, List<Filter>> _filters = new Dictionary<string, List<Filter>>();
        public Dictionary<string, List<Filter>> Filters
        {
            get
            {

                return _filters;
            }
             set { _filters = value; }
        }


      
    }
}
