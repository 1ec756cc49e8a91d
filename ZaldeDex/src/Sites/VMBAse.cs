/*
 * Base view model that raises PropertyChanged. OnLanguageChanged re-raises it for every public
 * property marked with NationalProperty, so bound localised text can be re-read. The constructor
 * subscribes to the language-change event, and Dispose unsubscribes and then calls OnDispose for
 * subclasses.
 */
using System;
using System.ComponentModel;

namespace ZaldeDex.Sites
{
    public class VMBAse : INotifyPropertyChanged, IDisposable
    {
        public VMBAse()
        {
            CommonUtils.National.OnLanguageChanged += new CommonUtils.National.LanguageChanged(National_OnLanguageChanged);
        }

        void National_OnLanguageChanged(string lang_id)
        {
        }

        /// <summary>
        /// The argument is the name of the property that changed.
        /// </summary>
        protected virtual void OnPropertyChanged(string Status)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(Status));
            }
        }
        protected virtual void OnDispose()
        {

        }
        protected virtual void OnLanguageChanged()
        {
            // GetProperties without flags covers only public properties, so a private property
            // with the attribute is skipped.
            foreach (var p in GetType().GetProperties())
            {
                if (p.GetCustomAttributes(typeof(NationalProperty), false).Length > 0)
                {
                    OnPropertyChanged(p.Name);
                }
            }
        }

        #region Члены IDisposable
        public void Dispose()
        {
            // A new delegate instance still unsubscribes, because delegate equality compares
            // target and method.
            CommonUtils.National.OnLanguageChanged -= new CommonUtils.National.LanguageChanged(National_OnLanguageChanged);
            OnDispose();
        }

        #endregion

        public event PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// Marker for properties whose displayed value depends on the current language.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class NationalProperty : Attribute
    {
    }
}
