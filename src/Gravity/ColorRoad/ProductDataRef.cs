namespace Gravity.ColorRoad
{
    /// <summary>
    /// What an in-app product gives.
    /// </summary>
    public class ProductDataRef
    {
        public Category category { get; set; }

        public enum Category
        {
            Currency,
        }
    }
}
