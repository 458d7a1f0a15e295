namespace RED.Service
{
    /// <summary>
    /// The store side of UserService; its members are those of IIapDataService.
    /// </summary>
    public interface IIapService : IIapDataService
    {
    }
}
