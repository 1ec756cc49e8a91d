/*
 * Base for bindable objects: subclasses call OnPropertyChanged with a property name, and every
 * current PropertyChanged subscriber receives it with this object as sender.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ZaldeDex.Common
{
    public class ANotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(String name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
