/*
 * Shows the toe-in history list and opens a detail page for a tapped item. The view model loads
 * the items, while MessagingCenter messages drive the page: a string "UpdateItem" refreshes the
 * list, a filter text narrows it by memo, and an item with a command can delete it. Filter and
 * delete messages go through private events to the Filter and Delete methods. Subscriptions are
 * made once in the constructor and removed when the page disappears with no modal page on the
 * stack.
 */
using DalbeTix.Database;
using DalbeTix.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Microsoft.Maui.Controls;

namespace DalbeTix.Views
{
    public partial class ToeInHistoryPage : ContentPage
    {
        ToeInHistoryViewModel viewModel;

        public ToeInHistoryPage()
        {
            InitializeComponent();

            OnFilter+= Filter;
            OnDelete+= Delete;

            BindingContext = viewModel = new ToeInHistoryViewModel();
            viewModel.LoadItemsCommand.Execute(null);

            // Both subscriptions use "ToeInHistoryCommand", but they are told apart by argument
            // types: string only here, and item plus string below.
            MessagingCenter.Subscribe<string>(this, "ToeInHistoryCommand", value => {
                if ("UpdateItem" == value) {
                    ItemsListView.OnDataChanged();
                }
            });
            MessagingCenter.Subscribe<string>(this, "ToeInHistoryViewModel_Filter", value => OnFilter(this, value));
            MessagingCenter.Subscribe<ToeInHistoryItem, string>(this, "ToeInHistoryCommand", (item, command) => OnDelete(this, item, command));
        }

        async void OnItemSelected(object sender, SelectedItemChangedEventArgs args)
        {
            if (!(args.SelectedItem is ToeInHistoryItem item)) return;

            var toeinDetailPage = new ToeInDetailPage2(new ToeInDetailViewModel(item));
            await Navigation.PushAsync(toeinDetailPage);

            // Clearing the selection lets the same row be tapped again, because reselecting an
            // already selected item raises no SelectedItemChanged.
            ItemsListView.SelectedItem = null;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // OnDisappearing clears the toolbar, so this check adds the Close item once for each
            // appearance.
            if (ToolbarItems.Count == 0) {
                ToolbarItem close_toolbar_item = new ToolbarItem() { Text = App.Translate.GetStringById("Close") };
                close_toolbar_item.Clicked += Close_Clicked;
                ToolbarItems.Add(close_toolbar_item);
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Subscriptions are made only in the constructor, so after this runs the same instance
            // no longer receives messages.
            if (Navigation.ModalStack.Count == 0)
                UnsubscribeMessagingCenter();

            if (ToolbarItems.Count > 0) {
                ((ToolbarItem)ToolbarItems[0]).Clicked -= Close_Clicked;
                ToolbarItems.Clear();
            }
        }

        void UnsubscribeMessagingCenter()
        {
            MessagingCenter.Unsubscribe<string>(this, "ToeInHistoryCommand");
            MessagingCenter.Unsubscribe<string>(this, "ToeInHistoryViewModel_Filter");
            MessagingCenter.Unsubscribe<ToeInHistoryItem, string>(this, "ToeInHistoryCommand");
            if (OnFilter != null) { OnFilter -= Filter; OnFilter = null; }
            if (OnDelete != null) { OnDelete -= Delete; OnDelete = null; }
            this.viewModel.UnsubscribeMessagingCenter();
        }

        async void Close_Clicked(object sender, EventArgs e)
        {
            await Navigation.PopModalAsync();
        }

        delegate Task FilterEventHandler(object sender, string value);
        event FilterEventHandler OnFilter;
        async Task Filter(object sender, string value)
        {
            // Each filter reloads the full store. The match is a case-insensitive substring of
            // Memo, so "abc" matches "xABCy". Blank or whitespace-only text shows every item.
            IEnumerable<ToeInHistoryItem> items = await viewModel.ToeInDataStore.GetItemsAsync(true);
            if (!string.IsNullOrWhiteSpace(value)) {
                var new_items = from x in items
                                    where x.Memo.ToLower().Contains(value.ToLower())
                                    select x;
                ItemsListView.ItemsSource = new_items;
            }
            else {
                ItemsListView.ItemsSource = items;
            }
        }

        delegate Task DeleteEventHandler(object sender, ToeInHistoryItem item, string command);
        event DeleteEventHandler OnDelete;
        async Task Delete(object sender, ToeInHistoryItem item, string command)
        {
            // Any other command is ignored. After confirmation, the item is saved with its Delete
            // flag set, then removed from the bound list and from the data store by ID.
            if ("Delete" == command) {
                bool answer = await DisplayAlert(null, App.Translate.GetStringById("Delete this data?"), App.Translate.GetStringById("Ok"), App.Translate.GetStringById("Cancel"));
                if (!answer) return;

                ToeInHistoryRepository repository = new ToeInHistoryRepository();
                item.Delete = true;
                repository.SaveItem(item);

                viewModel.Items.Remove(item);
                await viewModel.ToeInDataStore.DeleteItemAsync(item.ID);
            }
        }

    }
}
