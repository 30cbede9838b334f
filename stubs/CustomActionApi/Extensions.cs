// Stand-in for the build tool's API (RentaRel.CustomActionApi): the extension methods that src/Source calls
// on an action's properties, answering what the get_ methods answer.
using RentaRel.CustomActionApi.Interop;

namespace RentaRel.CustomActionApi.Extensions
{
    public static class PropertiesExtensions
    {
        public static string PropertyAsString(this ICustomActionProperties Properties, string Name)
        {
            return Properties.get_PropertyAsString(Name);
        }

        public static bool PropertyAsBoolean(this ICustomActionProperties Properties, string Name)
        {
            return Properties.get_PropertyAsBoolean(Name);
        }
    }
}
