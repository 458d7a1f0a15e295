/*
 * Declares debug operations: changing population, carbon and happiness, saving and loading map
 * snapshots, building or clearing structures, and resetting decoration unlocks and paid-user
 * status.
 */
using SQLite4Unity3d;

namespace RED.Models
{
    public interface IDebugManager : System.ComponentModel.INotifyPropertyChanged
    {
        void ChangePopulation(long amount);
        void ChangeCarbonEmission(long amount);
        void ChangeHappiness(int characterTypeId, float amount);
        void SaveSnapshot();
        void LoadMapSnapshot();
        IUserData GetUserData();
        void BuildStructure(bool isEco);
        void ClearMapStructures();
        void LoadEndGameMap(bool isEco);
        void UnlockAllDecorations();
        void ResetPaidUserStatus();
    }
}
