namespace Gravity.ColorRoad
{
    /// <summary>
    /// How a reported KPI value is applied and compared with a mission's target.
    /// </summary>
    public class KPIConfig
    {
        public KPIType Type { get; set; }
        public KPIValueOperation Operation { get; set; }
        public KPICompleteFunction Function { get; set; }
    }
}
