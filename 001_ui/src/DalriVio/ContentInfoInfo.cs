namespace DalriVio
{
    /// <summary>
    /// One row of the content information the plugin passes to OnReceivedContentInfo. Nothing in the game reads its fields, so it carries none.
    /// </summary>
    public class ContentInfoInfo
    {
    }
}
