/*
 * Declares decoration services with change notification. These cover pet and decoration
 * selections, a selected floor id, data and id lookups, use and unlock calls, and tap handlers for
 * pet and decoration.
 */
using System.Collections.Generic;
using System.ComponentModel;
using RED.Models;
using SQLite4Unity3d;

namespace RED.Service
{
    public interface IDecorationService : System.ComponentModel.INotifyPropertyChanged
    {
        RED.Models.IDecorationSelected PetSelected { get; }
        RED.Models.IDecorationSelected DecorationSelected { get; }
        int FloorSelected { get; }

        RED.Models.IDecorationData GetDecorationData(int decorationId);
        List<int> GetDecorationIdsByDecorationType(int decorationType);

        void UseDecoration(int decorationId);
        /// <summary>
        /// Unlocking returns a bool, while UseDecoration returns nothing.
        /// </summary>
        bool UnlockDecortaion(int decorationId);
        string GetSelectedFloorSpriteName();
        int GetSelectedDecorationIdByType(int decorationType);

        void TapPet();
        void TapDeco();
    }
}
