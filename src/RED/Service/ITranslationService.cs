/*
 * Declares text lookup by key, as one string or a list, and a language that is set by call and
 * read back through Language.
 */
using System.Collections.Generic;
using System.ComponentModel;
using DG.Tweening;
using UnityEngine;

namespace RED.Service
{
    public interface ITranslationService : System.ComponentModel.INotifyPropertyChanged
    {
        string GetTranslatedText(string key);
        List<string> GetTranslatedTextList(string key);
        void SetLanguage(string language);
        string Language { get; }
    }
}
