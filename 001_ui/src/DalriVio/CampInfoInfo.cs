namespace DalriVio
{
    /// <summary>
    /// One row of the campaign information the plugin passes to OnReceivedCampInfo. Nothing in the game reads its fields, so it carries none.
    /// </summary>
    public class CampInfoInfo
    {
    }
}
