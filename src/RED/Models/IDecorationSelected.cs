/*
 * Pairs a decoration id with an animation index, with change notification.
 */
using System;
using System.ComponentModel;

namespace RED.Models
{
    public interface IDecorationSelected : INotifyPropertyChanged
    {
        int DecorationId { get; }
        DecorationSelected.AnimationIndex Action { get; }
    }
}
