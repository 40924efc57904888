/*
 * Shows a measurement detail page that, when built with a view model, listens for a command
 * message carrying a history item. A "Delete" command asks for confirmation, flags the item and
 * saves it; the page then pops and reports a delete or update through messages.
 */
using DalbeTix.Database;
using DalbeTix.DependencyServices;
using DalbeTix.ViewModels;

namespace DalbeTix.Views;

public partial class MeasurementDetailPage2 : ContentPage
{
    public MeasurementDetailPage2() { InitializeComponent(); }

    public MeasurementDetailPage2(MeasurementDetailViewModel vm)
    {
        InitializeComponent();
        BindingContext = vm;

        MessagingCenter.Subscribe<MeasurementHistoryItem, string>(this, "MeasurementDetailCommand",
            async (item, command) =>
            {
                switch (command)
                {
                    case "Delete":
                        var confirmResult = await DisplayAlert(null, App.Translate.GetStringById("Delete this data?"), App.Translate.GetStringById("Ok"), App.Translate.GetStringById("Cancel"));
                        // Cancelling returns before popping, so the page stays open and no message
                        // is sent.
                        if (!confirmResult) { return; }
                        var measurementRepo = new MeasurementHistoryRepository();
                        // The item is flagged as deleted and saved rather than removed.
                        item.Delete = true;
                        measurementRepo.SaveItem(item);
                        break;
                }

                await Navigation.PopAsync();
                if (command == "Delete")
                {
                    MessagingCenter.Send(vm, "DeleteItem", item);
                }
                else
                {
                    MessagingCenter.Send(vm, "UpdateItem", item);
                    MessagingCenter.Send("UpdateItem", "MeasurementHistoryCommand");
                }
            });

        // The subscription is made only in the constructor, so after any disappearance this page
        // no longer handles commands.
        Disappearing += (sender, e) => { UnsubscribeMessagingCenter(); };
    }

    private void UnsubscribeMessagingCenter()
    {
        MessagingCenter.Unsubscribe<MeasurementHistoryItem, string>(this, "MeasurementDetailCommand");
    }
}
