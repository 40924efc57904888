/*
 * Shows the measurement history as a list backed by MeasurementHistoryViewModel and reacts to
 * MessagingCenter messages. A string "UpdateItem" message refreshes the list. Filter text and
 * item-plus-command messages go through the private OnFilter and OnDelete events into Filter and
 * Delete. Selecting a row opens a detail page, and the toolbar Close button pops the modal.
 * Subscriptions and event handlers are released in OnDisappearing only once the modal stack is
 * empty.
 */
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using DalbeTix.Database;
using DalbeTix.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DalbeTix.Views
{
    public partial class MeasurementHistoryPage : ContentPage
    {
        /// <summary>
        /// Set as the BindingContext in the constructor; Filter and Delete use its data store and
        /// Items collection.
        /// </summary>
        MeasurementHistoryViewModel viewModel;



        /// <summary>
        /// 測定履歴画面
        /// </summary>
        public MeasurementHistoryPage()
        {
            InitializeComponent();
            OnFilter += Filter;
            OnDelete += Delete;
            BindingContext = viewModel = new MeasurementHistoryViewModel();
            viewModel.LoadItemsCommand.Execute(null);


            // Two subscriptions share this message name but differ by sender type: string-only
            // messages land here, while item-plus-string messages go to the delete handler below.
            MessagingCenter.Subscribe<string>(this, "MeasurementHistoryCommand", (value) =>
            {
                if (value == "UpdateItem")
                {
                    ItemsListView.OnDataChanged();
                }
            });

            MessagingCenter.Subscribe<string>(this, "MeasurementHistoryViewModel_Filter", value =>
            {
                // フィルタ
                OnFilter(this, value);
            });

            MessagingCenter.Subscribe<MeasurementHistoryItem, string>(this, "MeasurementHistoryCommand", (item, command) =>
            {
                OnDelete(this, item, command);
            });


        }

        private async void OnItemSelected(object sender, SelectedItemChangedEventArgs args)
        {
            // Resetting SelectedItem to null after navigation raises this event again, and this
            // check makes that second call return without doing anything.
            if (!(args.SelectedItem is MeasurementHistoryItem item))
                return;

            await Navigation.PushAsync(new MeasurementDetailPage2(new MeasurementDetailViewModel(item)));

            // Manually deselect item.
            ItemsListView.SelectedItem = null;
        }





        protected override void OnAppearing()
        {
            base.OnAppearing();
            // OnDisappearing clears the toolbar, so this check adds exactly one Close item each
            // time the page appears.
            if (ToolbarItems.Count == 0)
            {
                var itemClose = new ToolbarItem { Text = App.Translate.GetStringById("Close") };
                itemClose.Clicked += Close_Clicked;
                ToolbarItems.Add(itemClose);
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // モーダル終了
            if (this.Navigation.ModalStack.Count == 0)
            {
                // While another modal page remains on the stack, the subscriptions stay active;
                // they are released once the stack is empty, for example after Close pops this
                // page.
                UnsubscribeMessagingCenter();
            }

            if (ToolbarItems.Count > 0)
            {
                // The handler is detached before Clear so the removed ToolbarItem keeps no
                // reference to this page.
                ToolbarItems[0].Clicked -= Close_Clicked;
                ToolbarItems.Clear();
            }


        }



        private void UnsubscribeMessagingCenter()
        {
            // MessagingCenterを解除
            MessagingCenter.Unsubscribe<String>(this, "MeasurementHistoryCommand");
            MessagingCenter.Unsubscribe<string>(this, "MeasurementHistoryViewModel_Filter");
            MessagingCenter.Unsubscribe<MeasurementHistoryItem, string>(this, "MeasurementHistoryCommand");

            if (OnFilter != null)
            {
                OnFilter -= Filter;
                OnFilter = null;
            }
            if (OnDelete != null)
            {
                OnDelete -= Delete;
                OnDelete = null;
            }
            viewModel.UnsubscribeMessagingCenter();
        }


        private async void Close_Clicked(object sender, EventArgs e)
        {
            await Navigation.PopModalAsync();
        }


        private delegate Task FilterEventHandler(object sender, string value);
        private event FilterEventHandler OnFilter;
        private async Task Filter(object sender, string value)
        {
            // Each filter reloads every item from the store rather than narrowing the current
            // ItemsSource, so clearing the text restores the full list.
            var items = await viewModel.MeasurementDataStore.GetItemsAsync(true);
            if (!string.IsNullOrWhiteSpace(value))
            {
                // Matching is a case-insensitive substring test on Memo, so "run" matches the memo
                // "Morning Run".
                var filteredItems = items.Where(x => x.Memo.ToLower().Contains(value.ToLower()));
                ItemsListView.ItemsSource = filteredItems;
            }
            else
            {
                ItemsListView.ItemsSource = items;
            }

        }

        private delegate Task DeleteEventHandler(object sender, MeasurementHistoryItem item, string command);
        private event DeleteEventHandler OnDelete;
        private async Task Delete(object sender, MeasurementHistoryItem item, string command)
        {
            // 削除
            if ("Delete" == command)
            {
                // Choosing Cancel returns before anything is changed.
                if (!await DisplayAlert(null, App.Translate.GetStringById("Delete this data?"), App.Translate.GetStringById("Ok"), App.Translate.GetStringById("Cancel")))
                {
                    return;
                }

                // 削除
                MeasurementHistoryRepository dao = new MeasurementHistoryRepository();
                // The item is flagged and saved through the repository before it is removed from
                // the visible collection and the data store by its ID.
                item.Delete = true;
                dao.SaveItem(item);

                viewModel.Items.Remove(item);
                await viewModel.MeasurementDataStore.DeleteItemAsync(item.ID);
            }
        }
    }
}
