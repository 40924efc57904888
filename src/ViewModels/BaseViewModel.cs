/*
 * Base for the view models: provides change notification through SetProperty and
 * OnPropertyChanged, plus IsBusy, Title and access to the two history data stores.
 */
using Microsoft.Maui.Controls;
using DalbeTix.Database;
using DalbeTix.Services;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DalbeTix.ViewModels
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Resolved on every access. Without a DependencyService registration, a new store is
        /// created each time, so two reads give two different instances.
        /// </summary>
        public IDataStore<MeasurementHistoryItem> MeasurementDataStore => DependencyService.Get<IDataStore<MeasurementHistoryItem>>() ?? new MeasurementHistoryDataStore();
        public IDataStore<ToeInHistoryItem> ToeInDataStore => DependencyService.Get<IDataStore<ToeInHistoryItem>>() ?? new ToeInHistoryDataStore();

        private bool isBusy = false;

        public bool IsBusy
        {
            get { return isBusy; }
            set { SetProperty(ref isBusy, value); }
        }

        string title = string.Empty;
        public string Title
        {
            get { return title; }
            set { SetProperty(ref title, value); }
        }
        /// <summary>
        /// Returns false and raises nothing when the default comparer finds the values equal.
        /// Otherwise it stores the value, runs onChanged, then notifies under the calling
        /// property's name.
        /// </summary>
        protected bool SetProperty<T>(ref T backingStore, T value,
            [CallerMemberName] string propertyName = "",
            Action onChanged = null)
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;

            onChanged?.Invoke();

            OnPropertyChanged(propertyName);
            return true;
        }

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot cause a null reference.
            var changed = PropertyChanged;
            if (changed == null)
                return;

            changed.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
