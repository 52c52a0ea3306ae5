namespace DalriVio
{
    /// <summary>
    /// One row of the campaign distribution codes the plugin passes to OnReceivedCampDistCode. Nothing in the game reads its fields, so it carries none.
    /// </summary>
    public class CampDistCodeInfo
    {
    }
}
