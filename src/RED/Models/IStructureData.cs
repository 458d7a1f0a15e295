/*
 * Describes a structure's read-only catalogue and ownership data: a block limit, a treasury amount
 * with its period, additional carbon with its release period, and a SetNew/IsNew marker pair.
 */
using SQLite4Unity3d;

namespace RED.Models
{
    public interface IStructureData
    {
        int StructureId { get; }
        bool IsOwned { get; }
        bool IsSelected { get; }

        string CollectionIconName { get; }      // ony for UI
        int NumOfStar { get; }
        int GemDirectBuy { get; }
        CollectionType CollectionType { get; }

        int MaxBlock { get; }

        int EarnTreasuryAmount { get; }
        int EarnTreasuryPeriod { get; }

        int AdditionalCarbon { get; }
        int CarbonReleasePeriod { get; }

        void SetNew(bool isNew);
        bool IsNew();
        bool IsLimited { get; }
    }
}
