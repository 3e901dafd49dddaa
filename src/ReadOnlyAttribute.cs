using UnityEngine;

/// <summary>
/// Shows a field greyed out in the inspector; it is filled by code.
/// </summary>
public class ReadOnlyAttribute : PropertyAttribute
{
}
