namespace Evrerel.Models.API
{
    /// <summary>
    /// Base of the grid's request models.
    /// </summary>
    public class RequestModel
    {
    }
}
