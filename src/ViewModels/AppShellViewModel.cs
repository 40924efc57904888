/*
 * Supplies translated labels for the app shell's menu items, looking each one up through
 * App.Translate on every read instead of storing it. Because the text is never cached, a language
 * change shows only after ReDraw raises change notifications for the labels.
 */
using System;

namespace DalbeTix.ViewModels
{
    public class AppShellViewModel : BaseViewModel
    {
        /// <summary>
        /// Property names and translation keys differ here; this one returns the camber label.
        /// </summary>
        public string Alignment
        {
            get => App.Translate.GetStringById("Measurement of the camber");
        }
        public string ToeIn
        {
            get => App.Translate.GetStringById("Measurement of the toe");
        }
        public string Save
        {
            get => App.Translate.GetStringById("Save");
        }
        public string History
        {
            get => App.Translate.GetStringById("History");
        }
        public string SelectSearch
        {
            get => App.Translate.GetStringById("Select search");
        }
        public string InputSearch
        {
            get => App.Translate.GetStringById("Input search");
        }

        public string Shopping
        {
            get => App.Translate.GetStringById("Shopping");
        }
        public string Preference
        {
            get => App.Translate.GetStringById("Preference");
        }
        public string HowTo
        {
            get => App.Translate.GetStringById("How to");
        }
        public string Version
        {
            get => App.Translate.GetStringById("Version");
        }

        /// <summary>
        /// Refreshes every label.
        /// </summary>
        public void ReDraw()
        {
            // Each string must match a property name exactly; a label left out here keeps showing
            // its old text until bindings read it again.
            OnPropertyChanged("Alignment");
            OnPropertyChanged("ToeIn");
            OnPropertyChanged("Save");
            OnPropertyChanged("History");
            OnPropertyChanged("HowTo");
            OnPropertyChanged("SelectSearch");
            OnPropertyChanged("InputSearch");
            OnPropertyChanged("Shopping");
            OnPropertyChanged("Preference");
            OnPropertyChanged("Version");
        }


    }
}
