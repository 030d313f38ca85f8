// Stand-in for the .NET Framework type System.Management.Instrumentation.InstanceNotFoundException
// (System.Core), which .NET 10 lacks and no served package holds; only the constructor that
// ConvertorToLinq.GetFilterValue calls.
namespace System.Management.Instrumentation
{
    public class InstanceNotFoundException : Exception
    {
        public InstanceNotFoundException(string message)
            : base(message)
        {
        }
    }
}
