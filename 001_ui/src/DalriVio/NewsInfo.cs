namespace DalriVio
{
    /// <summary>
    /// One news entry the plugin passes to OnReceivedNews (normal, important or update list). Nothing in the game reads its fields, so it carries none.
    /// </summary>
    public class NewsInfo
    {
    }
}
