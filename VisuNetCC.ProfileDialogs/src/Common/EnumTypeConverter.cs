using System.ComponentModel;

namespace VisuNetCC.ProfileDialogs.Common
{
    /// <summary>
    /// Shows the members of <typeparamref name="T"/> by their own names, for enums that have no
    /// resource texts.
    /// </summary>
    public class EnumTypeConverter<T> : EnumConverter
    {
        public EnumTypeConverter() : base(typeof(T))
        {
        }
    }
}
