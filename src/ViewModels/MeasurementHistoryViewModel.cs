/*
 * Backs the measurement history list screen. LoadItemsCommand fills the observable Items from
 * MeasurementDataStore. Delete and update messages sent by a MeasurementDetailViewModel either
 * remove an item from Items and the store or pass it to the store's update. Each path runs through
 * a private event whose handler returns a Task, and UnsubscribeMessagingCenter undoes the
 * subscriptions and handlers set up in the constructor.
 */
using Microsoft.Maui.Controls;
using DalbeTix.Database;
using DalbeTix.ViewModels;
using DalbeTix.Views;
using System.Collections.ObjectModel;

namespace DalbeTix.ViewModels;

public class MeasurementHistoryViewModel : BaseViewModel
{
    /// <summary>
    /// Handlers return Task so they can await the store; Invoke yields only that Task, and the
    /// callers below do not await it.
    /// </summary>
    private delegate Task ExecuteLoadItemsEventHandler(object sender, EventArgs e);
    private delegate Task DeleteEventHandler(object sender, MeasurementHistoryItem item);
    private delegate Task UpdateEventHandler(object sender, MeasurementHistoryItem item);

    private event ExecuteLoadItemsEventHandler OnExecuteLoadItems;
    private event DeleteEventHandler OnDelete;
    private event UpdateEventHandler OnUpdate;

    private string _Filter = string.Empty;

    public ObservableCollection<MeasurementHistoryItem> Items { get; set; }

    public Command LoadItemsCommand { get; set; }

    public string Filter
    {
        get { return _Filter; }
        set
        {
            SetProperty(ref _Filter, value);
            // Broadcasts every assignment under the key MeasurementHistoryViewModel_Filter, with
            // null sent as an empty string.
            MessagingCenter.Send<string>(string.IsNullOrEmpty(value) ? string.Empty : value, "MeasurementHistoryViewModel_Filter");
        }
    }

    public MeasurementHistoryViewModel()
    {
        Title = "Browse";
        Items = new ObservableCollection<MeasurementHistoryItem>();

        // イベント
        OnExecuteLoadItems += new ExecuteLoadItemsEventHandler(ExecuteLoadItemsCommand);
        OnDelete += new DeleteEventHandler(Delete);
        OnUpdate += new UpdateEventHandler(Update);

        LoadItemsCommand = new Command(() =>
        {
            // The command returns before loading finishes because the Task from the event is
            // discarded.
            OnExecuteLoadItems.Invoke(this, EventArgs.Empty);
        });

        // 同報通知.
        MessagingCenter.Subscribe<MeasurementDetailViewModel, MeasurementHistoryItem>(this, "DeleteItem", (obj, item) =>
        {
            // Runs Delete for each DeleteItem message whose sender is a
            // MeasurementDetailViewModel; the returned Task is not awaited.
            OnDelete.Invoke(this, item);
        });
        MessagingCenter.Subscribe<MeasurementDetailViewModel, MeasurementHistoryItem>(this, "UpdateItem", (obj, item) =>
        {
            OnUpdate.Invoke(this, item);
        });
    }

    private async Task ExecuteLoadItemsCommand(object sender, EventArgs e)
    {
        // A load that starts while another is running returns at once, so Items is not cleared in
        // the middle of being filled.
        if (IsBusy)
            return;

        IsBusy = true;

        try
        {
            Items.Clear();
            // Any exception is swallowed, leaving Items empty or partly filled, and finally still
            // clears IsBusy.
            var items = await MeasurementDataStore.GetItemsAsync(true);
            foreach (var item in items)
            {
                Items.Add(item);
            }
        }
        catch (Exception)
        {
        }
        finally
        {
            IsBusy = false;
        }
    }

    /// <summary>
    /// Removes the same instance from Items first so the list view updates, then deletes it by ID
    /// in the store.
    /// </summary>
    private async Task Delete(object? sender, MeasurementHistoryItem item)
    {
        // Remove.
        Items.Remove(item);
        // Delete.
        await MeasurementDataStore.DeleteItemAsync(item.ID);
    }

    private async Task Update(object? sender, MeasurementHistoryItem item)
    {
        // Update.
        await MeasurementDataStore.UpdateItemAsync(item);
    }

    /// <summary>
    /// Until this is called, MessagingCenter keeps delivering DeleteItem and UpdateItem messages to
    /// this instance.
    /// </summary>
    public void UnsubscribeMessagingCenter()
    {
        // 同報通知.
        MessagingCenter.Unsubscribe<MeasurementDetailViewModel, MeasurementHistoryItem>(this, "DeleteItem");
        MessagingCenter.Unsubscribe<MeasurementDetailViewModel, MeasurementHistoryItem>(this, "UpdateItem");
        // イベント
        if (OnExecuteLoadItems != null) { OnExecuteLoadItems -= new ExecuteLoadItemsEventHandler(ExecuteLoadItemsCommand); OnExecuteLoadItems = null; }
        if (OnDelete != null) { OnDelete -= new DeleteEventHandler(Delete); OnDelete = null; }
        if (OnUpdate != null) { OnUpdate -= new UpdateEventHandler(Update); OnUpdate = null; }
    }
}
