using UnityEngine;

/// <summary>
/// Tag checks against a list of tags.
/// </summary>
public static class Tag
{
    public static bool CheckTag(GameObject obj, string[] tags)
    {
        foreach (string tag in tags)
        {
            if (obj.CompareTag(tag))
                return true;
        }
        return false;
    }

    public static bool CheckTag(Component obj, string[] tags)
    {
        return CheckTag(obj.gameObject, tags);
    }
}
