/*
 * Collects every type assignable to a given base type across the assemblies currently loaded in
 * the AppDomain, leaving out the base type itself. Derived interfaces and abstract types are
 * included.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Privenor.BrailleApplication
{
    public static class TypeLoader
    {
        public static IEnumerable<System.Type> ImplementersOf(System.Type baseType)
        {
            // Only assemblies loaded at call time are scanned, so types in assemblies loaded later
            // are missed.
            var assemblies = System.AppDomain.CurrentDomain.GetAssemblies();
            var list = new List<System.Type>();
            foreach (var assembly in assemblies)
            {
                var implementers = assembly.GetTypes().Where(t => baseType.IsAssignableFrom(t) && baseType != t).ToArray();
                list.AddRange(implementers);
            }
            return list;
        }
    }
}
