/*
 * Declares one call that removes the user database.
 */
namespace RED.Service
{
    public interface ICheatService
    {
        void RemoveUserDB();
    }
}
