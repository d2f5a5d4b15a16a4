/*
 * Base for bindable models: raises PropertyChanged for a named property and drops all subscribers
 * on Dispose.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;


namespace DaliGatewayConfiguration.Models.ViewModel
{
    public class ViewModelBase : INotifyPropertyChanged , IDisposable
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// When called without an argument, CallerMemberName fills in the calling member's name.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName]string propertyName = null)
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public virtual void Dispose()
        {
            this.PropertyChanged = null;
        }
    }
}
