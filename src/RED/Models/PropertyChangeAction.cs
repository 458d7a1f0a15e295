/*
 * DecorationSelected holds the chosen decoration id and its animation action, and raises
 * PropertyChanged when they are set. The static extension raises the event for any
 * INotifyPropertyChanged object that passes in its own handler.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace RED.Models
{
    public class DecorationSelected : INotifyPropertyChanged, IDecorationSelected
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private int _decorationId;
        private AnimationIndex _action;

        /// <summary>
        /// 給 Alpha spine 的數字
        /// <para>0 = None</para>
        /// <para>1 = Idle</para>
        /// <para>2 = Farting</para>
        /// <para>3 = Happy</para>
        /// <para>4 = Shocking</para>
        /// <para>5 = Function</para>
        /// </summary>
        public enum AnimationIndex
        {
            None,
            Idle,
            Fart,
            Happy,
            Shocking,
            Function
        }


        /// <summary>
        /// Raises the event only when the id actually changes.
        /// </summary>
        public int DecorationId {
            get => _decorationId;
            set
            {
                if (_decorationId == value)
                {
                    return;
                }
                _decorationId = value;
                this.RaisePropertyChanged(nameof(DecorationId), PropertyChanged);
            }
        }

        /// <summary>
        /// Raises the event on every assignment, even of the same value, so setting the same
        /// animation again still notifies listeners.
        /// </summary>
        public AnimationIndex Action
        {
            get => _action;
            set
            {
                _action = value;
                this.RaisePropertyChanged(nameof(Action), PropertyChanged);
            }
        }
        //同上，”none”等於0, “Idle” 等於1, “Fart” 等於2, “Happy” 等於3, “Shocking” 等於4, “Function” 等於5
    }

    public static class PropertyChangedExtensions
    {
        /// <summary>
        /// The handler is passed in because an event can only be invoked from inside its declaring
        /// class. Copying it to a local before the null check means a listener removed in between
        /// cannot cause a null call.
        /// </summary>
        public static void RaisePropertyChanged(this INotifyPropertyChanged obj, string propertyName, PropertyChangedEventHandler propertyChanged)
        {
            var arg = new PropertyChangedEventArgs(propertyName);
            var eventHandler = propertyChanged;
            if (eventHandler != null)
            {
                eventHandler(obj, arg);
            }
        }

    }
}
