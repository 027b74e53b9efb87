/*
 * Switches and queries language resources through the merged resource dictionary that contains the
 * key "RealTimeMonitoring", which it treats as the active language dictionary. A lazily created
 * shared instance is exposed through Current. Every member goes through
 * Application.Current.Resources, so a running WPF application is needed.
 */
using Panuon.UI.Silver;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;


namespace RalvaTix.Model
{
    public class ResourceManager
    {
        private static ResourceManager _current = null;
        private static readonly object _lock = new object();

        /// <summary>
        /// Double-checked locking creates the single instance once, even if several threads ask for
        /// it at the same time.
        /// </summary>
        public static ResourceManager Current
        {
            get
            {
                if (_current == null)
                {
                    lock (_lock)
                    {
                        if (_current == null)
                        {
                            _current = new ResourceManager();
                        }
                    }
                }
                return _current;
            }
        }

        private ResourceDictionary GetLanguageResourceDictionary()
        {

            // Returns the first match or null, so a language file needs this key to be found and
            // replaced later.
            ResourceDictionary first = Application.Current.Resources.MergedDictionaries.Where(dictionary => dictionary.Contains("RealTimeMonitoring")).FirstOrDefault();

            return first;
        }


        private Uri GetThemeSource()
        {
            ResourceDictionary themeResourceDictionary = GetLanguageResourceDictionary();
            return themeResourceDictionary?.Source;
        }

        public void SetLanguageSource(Uri source)
        {
            ResourceDictionary themeResourceDictionary = GetLanguageResourceDictionary();
            // The new dictionary is added at the end of the merged list, so WPF lookups find its
            // keys ahead of those in earlier dictionaries. If the new file lacks the marker key,
            // the next switch cannot find and remove it.
            var resources = Application.Current.Resources.MergedDictionaries;
            if (themeResourceDictionary != null)
                resources.Remove(themeResourceDictionary);
            resources.Add(new ResourceDictionary { Source = source });
        }

        public Uri LanguageSource
        {
            get => GetThemeSource();
            set
            {
                if (value != null)
                    SetLanguageSource(value);
            }
        }


        /// <summary>
        /// 根据源码中的key来动态获取Label.Content值
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string GetStringResourceByKey(string key)
        {
            string result = string.Empty;
            ResourceDictionary themeResourceDictionary = GetLanguageResourceDictionary();
            if (themeResourceDictionary is null)
            {
                return result;
            }
            // Compares the text of each key with the requested key and returns the first string
            // value found. An unknown key, a non-string value or a missing language dictionary
            // gives an empty string.
            foreach (var item in themeResourceDictionary.Keys)
            {
                var value = themeResourceDictionary[item.ToString()];
                if (value is string && item.ToString() == key)
                {
                    result = value.ToString();
                    break;
                }
            }
            return result;
        }



    }
}
