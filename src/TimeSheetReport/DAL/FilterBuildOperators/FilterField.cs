/*
 * Pairs one Filter with the name of the field it applies to, and exposes the Filter through
 * IFilter.
 */
using System.Xml.Serialization;

namespace FilterBuildOperators
{
    public class FilterField : IFilter
    {
       
        public Filter Filter { get;set; }
        public string FieldName { get;set; }
    }
}
