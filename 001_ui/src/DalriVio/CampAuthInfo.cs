namespace DalriVio
{
    /// <summary>
    /// One row of the campaign authentication result the plugin passes to OnReceivedCampAuth. Nothing in the game reads its fields, so it carries none.
    /// </summary>
    public class CampAuthInfo
    {
    }
}
