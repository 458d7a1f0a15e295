/*
 * Declares structure services. These cover cooldown updates over carbon status and an int-keyed
 * grid of map objects, a build check and building, data lookup, eco or non-eco id lists,
 * unlocking, and the next eco and non-eco build candidates.
 */
using System.Collections.Generic;
using SQLite4Unity3d;
using RED.Models;

namespace RED.Service
{
    public interface IStructureService
    {
        void UpdateStructureCooldowns(
            ICarbonStatus carbonParams, 
            Dictionary<int, UserMapObject> userMapGridObjects);

        bool CanBuildStructure();

        void BuildStructure(bool isEco);

        IStructureData GetStructureData(int structureId);

        List<int> GetEcoFriendlyStructure(bool eco);

        bool UnlockStructure(int structureId);

        RED.Models.UserBuildCandidate NextEcoCandidate { get; }
        RED.Models.UserBuildCandidate NextNonEcoCandidate { get; }

    }
}
