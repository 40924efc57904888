/*
 * Shows toe-in measurement details bound to a view model and handles a "ToeInDetailCommand"
 * message sent by a ToeInHistoryItem. A "Delete" command asks for confirmation, then flags the
 * item as deleted and saves it. Any command that gets past the dialog pops this page and notifies
 * listeners with "DeleteItem" or "UpdateItem". The subscription is removed when the page
 * disappears.
 */
using Microsoft.Maui.Controls;
using DalbeTix.Database;
using DalbeTix.DependencyServices;
using DalbeTix.ViewModels;
using System;

namespace DalbeTix.Views
{
    public partial class ToeInDetailPage2 : ContentPage
    {
        /// <summary>
        /// Only builds the UI; no binding context or message subscription is set up.
        /// </summary>
        public ToeInDetailPage2()
        {
            InitializeComponent();
        }

        public ToeInDetailPage2(ToeInDetailViewModel vm)
        {
            InitializeComponent();
            this.BindingContext = vm;

            // 前の画面から
            MessagingCenter.Subscribe<ToeInHistoryItem, string>(this, "ToeInDetailCommand", async (item, command) =>
            {
                // Any command other than "Delete" skips the dialog and is later reported as an
                // update.
                if ("Delete" == command)
                {
                    var answer = await DisplayAlert(null,
                        App.Translate.GetStringById("Delete this data?"),
                        App.Translate.GetStringById("Ok"), App.Translate.GetStringById("Cancel"));
                    // Cancelling returns before navigation, so the page stays open and no message
                    // is sent.
                    if (!answer)
                    {
                        return;
                    }
                    var repository = new ToeInHistoryRepository();
                    // The item is flagged and saved rather than removed through the repository.
                    item.Delete = true;
                    repository.SaveItem(item);
                }

                // 前の画面に戻る
                await Navigation.PopAsync();

                // 親の画面に返答
                if ("Delete" == command)
                {
                    MessagingCenter.Send(vm, "DeleteItem", item);
                }
                else
                {
                    MessagingCenter.Send(vm, "UpdateItem", item);
                    // トー測定データカウントをあげる
                    MessagingCenter.Send<string>("UpdateItem", "ToeInHistoryCommand");
                }
            });
            // トー測定データから戻ってきたとき
            this.Disappearing += (sender, e) =>
            {
                // After this runs, "ToeInDetailCommand" messages no longer reach this page.
                UnsubscribeMessagingCenter();
            };
        }

        private void UnsubscribeMessagingCenter()
        {
            MessagingCenter.Unsubscribe<ToeInHistoryItem, string>(this, "ToeInDetailCommand");
        }
    }
}
