/*
 * A column of typed values read by a long row index.
 */
namespace Gravity
{
    public interface IDataColumn<T>
    {
        T GetValue(long row);
    }
}
