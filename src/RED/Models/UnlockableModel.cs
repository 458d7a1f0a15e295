/*
 * Classifies unlockable items, with owned and selected flags that are both readable and writable,
 * unlike the read-only ones on the data interfaces.
 */
using System;

namespace RED.Models
{
    public enum UnlockableType
    {
        None,
        Character,
        Decoration,
        Structure
    }

    public interface IUnlockable
    {
        UnlockableType Type { get; }
        bool IsOwned { get; set; }
        bool IsSelected { get; set; }
    }
}
