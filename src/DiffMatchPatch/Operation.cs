/*
 * Names the three kinds of edit a text diff reports: delete, insert and equal.
 */
namespace DiffMatchPatch
{
    public enum Operation
    {
        DELETE, INSERT, EQUAL
    }
}
