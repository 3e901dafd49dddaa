using System;

namespace ExcelSerializer
{
    /// <summary>
    /// Marks an enum whose values the sheet importer does not validate.
    /// </summary>
    [AttributeUsage(AttributeTargets.Enum)]
    public class IgnoreEnumValidationAttribute : Attribute
    {
    }
}
