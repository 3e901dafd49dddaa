/*
 * An empty class: no members, so it carries no data.
 */
namespace Gravity.ColorRoad
{
    public class CloudDocumentPackage
    {
    }
}
