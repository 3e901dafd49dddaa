using UnityEngine;

/// <summary>
/// Marks a string array field as a list of tags (an inspector drop-down in the editor).
/// </summary>
public class TagAttribute : PropertyAttribute
{
}
