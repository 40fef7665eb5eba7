// Stand-in for DevExpress MVVM (data annotations), written from the program's callers alone.
using System;

namespace DevExpress.Mvvm.DataAnnotations
{
    [AttributeUsage(AttributeTargets.Class)]
    public class POCOViewModelAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class CommandAttribute : Attribute
    {
        public bool UseCommandManager { get; set; } = true;
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class AsyncCommandAttribute : CommandAttribute
    {
        public bool AllowMultipleExecution { get; set; }
    }

    public interface IMetadataProvider<T>
    {
        void BuildMetadata(MetadataBuilder<T> builder);
    }

    /// <summary>
    /// Empty here, unlike DevExpress's fluent builder.
    /// </summary>
    public class MetadataBuilder<T>
    {
    }
}
