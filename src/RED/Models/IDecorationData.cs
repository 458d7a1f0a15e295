/*
 * Describes one decoration's read-only catalogue and ownership data. This includes carbon and
 * treasury amounts, each paired with its own release period, an optional active effect, and a
 * new-marker.
 */
using SQLite4Unity3d;

namespace RED.Models
{
    public interface IDecorationData
    {
        int DecorationId { get; }
        int NumOfStar { get; }
        bool IsOwned { get; }
        bool IsSelected { get; }

        string CollectionIconName { get; }
        string CollectionBigIconName { get; }           // for UI ONLY
        int DecorationType { get; }
        int GemDirectBuy { get; }
        CollectionType CollectionType { get; }

        int Carbon { get; }
        int CarbonReleasePeriod { get; }
        int Treasury { get; }
        int TreasuryReleasePeriod { get; }
        /// <summary>
        /// ActiveEffect uses DecorationEffectType, so it can be Empty.
        /// </summary>
        bool HasActiveEffect { get; }
        DecorationEffectType ActiveEffect { get; }

        /// <summary>
        /// The new-marker is a method pair, SetNew to write and IsNew to read, rather than a
        /// property.
        /// </summary>
        void SetNew(bool isNew);
        bool IsNew();
        bool IsLimited { get; }
    }
}
