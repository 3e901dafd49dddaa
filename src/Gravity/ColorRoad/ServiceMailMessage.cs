/*
 * Declares an empty mail message class that carries no data.
 */
namespace Gravity.ColorRoad
{
    public class ServiceMailMessage
    {
    }
}
