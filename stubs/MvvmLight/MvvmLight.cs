// Stand-in for MvvmLightLibs (not served): a bindable base class and the messenger.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace GalaSoft.MvvmLight
{
    public class ObservableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected bool Set<T>(ref T field, T newValue, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, newValue))
                return false;
            field = newValue;
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            return true;
        }
    }
}

namespace GalaSoft.MvvmLight.Messaging
{
    public class Messenger
    {
        private readonly List<KeyValuePair<Type, Delegate>> actions = new List<KeyValuePair<Type, Delegate>>();

        public static Messenger Default { get; } = new Messenger();

        /// <summary>
        /// This stub ignores the recipient and holds the action strongly, whereas MvvmLight keeps
        /// weak references per recipient.
        /// </summary>
        public void Register<TMessage>(object recipient, Action<TMessage> action)
        {
            actions.Add(new KeyValuePair<Type, Delegate>(typeof(TMessage), action));
        }

        public void Send<TMessage>(TMessage message)
        {
            foreach (var action in actions.Where(a => a.Key == typeof(TMessage)).ToList())
                ((Action<TMessage>)action.Value)(message);
        }
    }
}
