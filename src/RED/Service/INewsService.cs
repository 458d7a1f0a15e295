/*
 * Declares news services with change notification: cooldown updates, a settable current news
 * record with clear and assign calls, the news list, and text, structure and month lookups. It
 * also declares headline retrieval and a headline trigger.
 */
using System.ComponentModel;
using System.Collections.Generic;
using RED.Models;
using SQLite4Unity3d;

namespace RED.Service
{
    public interface INewsService : INotifyPropertyChanged
    {
        void UpdateNewsCooldown(RED.Models.INewsStatus newsState);

        RED.Models.UserNews CurrentNewsRecord { get; set; }
        void ClearCurrentNewsRecord();
        void AssignCurrentNewsRecord();

        List<RED.Models.UserNews> UserNewsList { get; }
        RED.Models.Structure GetStructure(int structureId);
        string GetNewsText(RED.Models.UserNews userNews);
        int GetElapsedMonths();
        int NewsTextSpeed { get; }
        RED.Models.UserNewsHeadline GetNextUserNewsHeadline();
        /// <summary>
        /// This trigger is a settable string, whereas IMapService's triggers are read-only bools.
        /// </summary>
        string TriggerNewsHeadlineUpdate { get; set; }
    }
}
