// Stand-in for DevExpress MVVM (helpers), written from the program's callers alone.
using System;
using System.Collections.Generic;

namespace DevExpress.Mvvm.Native
{
    public static class LinqExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source) action(item);
        }
    }
}

namespace DevExpress.Mvvm.ModuleInjection
{
    // The program only imports this namespace; a namespace needs a type to exist.
    public static class ModuleInjectionNamespace
    {
    }
}
