namespace Gravity.ColorRoad
{
}
