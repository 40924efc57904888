/*
 * Shows one measurement's details and, while visible, handles "MeasurementDetailCommand" messages
 * carrying a history item and a command string. "Delete" asks for confirmation, flags the item
 * deleted and saves it. Any command then pops the page and broadcasts DeleteItem or UpdateItem
 * with the view model as sender. The subscription ends when the page disappears.
 */
using DalbeTix.DependencyServices;
using DalbeTix.ViewModels;
using DalbeTix.Database;

namespace DalbeTix.Views;

public partial class MeasurementDetailPage : ContentPage
{
    /// <summary>
    /// コンストラクタです。
    /// </summary>
    public MeasurementDetailPage()
    {
        InitializeComponent();
    }

    public MeasurementDetailPage(MeasurementDetailViewModel vm)
    {
        InitializeComponent();
        BindingContext = vm;

        // MessagingCenter
        MessagingCenter.Subscribe<MeasurementHistoryItem, string>(this, "MeasurementDetailCommand", async (item, command) =>
        {
            if (command == "Delete")
            {
                if (await DisplayAlert(null, App.Translate.GetStringById("Delete this data?"), App.Translate.GetStringById("Ok"), App.Translate.GetStringById("Cancel")) != true)
                    return;

                MeasurementHistoryRepository repository = new MeasurementHistoryRepository();
                // The item is flagged and saved rather than removed, so the record stays in the
                // repository.
                item.Delete = true;
                repository.SaveItem(item);
            }

            // Cancelling the prompt returns earlier, leaving the page open and sending nothing.
            await Navigation.PopAsync();

            if (command == "Delete")
            {
                MessagingCenter.Send(vm, "DeleteItem", item);
            }
            else
            {
                // Every command other than "Delete" takes this branch, including unknown ones.
                MessagingCenter.Send(vm, "UpdateItem", item);

                // MeasurementHistoryPage側に履歴の更新を通知する
                MessagingCenter.Send<string>("UpdateItem", "MeasurementHistoryCommand");
            }
        });

        // ページが消える時に登録していたイベントを破棄する
        this.Disappearing += (sender, e) =>
        {
            // MessagingCenterの破棄
            this.UnsubscribeMessagingCenter();
        };
    }

    private void UnsubscribeMessagingCenter()
    {
        // MessagingCenterの破棄
        MessagingCenter.Unsubscribe<MeasurementHistoryItem, string>(this, "MeasurementDetailCommand");
    }
}
