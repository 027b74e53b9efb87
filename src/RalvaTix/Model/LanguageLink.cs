/*
 * Pairs a display name with a URI for a language option. Both raise change notifications, and the
 * constructor assigns them through the setters without validation, so a null link is accepted.
 */
using GalaSoft.MvvmLight;
using System;

namespace RalvaTix.Model
{
    public class LanguageLink : ObservableObject
    {
        private string displayName = string.Empty;
        private Uri link;
        public string DisplayName
        {
            get => displayName;
            set
            {
                displayName = value;
                RaisePropertyChanged("DisplayName");
            }
        }

        public Uri Link
        {
            get => link;
            set
            {
                link = value;
                RaisePropertyChanged("Link");
            }
        }

        public LanguageLink(string displayName, Uri link)
        {
            DisplayName = displayName;
            Link = link;
        }
    }
}
