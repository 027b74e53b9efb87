/*
 * A bindable pair of a title and a creation time, both plain strings that start empty and raise a
 * change notification on every set; no parsing or formatting of the time happens here.
 */
using GalaSoft.MvvmLight;

namespace RalvaTix.Model
{
    public class DataTable : ViewModelBase
    {
        private string title = string.Empty;
        private string createTime = string.Empty;
        public string Title
        {
            get => title;
            set
            {
                title = value;
                RaisePropertyChanged("Title");
            }
        }

        public string CreateTime
        {
            get => createTime;
            set
            {
                createTime = value;
                RaisePropertyChanged("CreateTime");
            }
        }
    }
}
