/*
 * Backs the toe-in history list. LoadItemsCommand refills the observable Items from
 * ToeInDataStore. DeleteItem and UpdateItem messages whose sender is a ToeInDetailViewModel either
 * remove the item from Items and the store or forward it to the store's update. Each action runs
 * through a private Task-returning event that the constructor wires and UnsubscribeMessagingCenter
 * unwires, along with the subscriptions.
 */
using Microsoft.Maui.Controls;
using DalbeTix.Database;
using DalbeTix.ViewModels;
using DalbeTix.Views;
using System.Collections.ObjectModel;

namespace DalbeTix.ViewModels;

public class ToeInHistoryViewModel : BaseViewModel
{
    private delegate Task ExecuteLoadItemsEventHandler(object sender, EventArgs e);
    private delegate Task DeleteEventHandler(object sender, ToeInHistoryItem item);
    private delegate Task UpdateEventHandler(object sender, ToeInHistoryItem item);

    private event ExecuteLoadItemsEventHandler OnExecuteLoadItems;
    private event DeleteEventHandler OnDelete;
    private event UpdateEventHandler OnUpdate;

    private string _Filter = string.Empty;

    public ObservableCollection<ToeInHistoryItem> Items { get; set; }

    public Command LoadItemsCommand { get; set; }

    public string Filter
    {
        get { return _Filter; }
        set
        {
            SetProperty(ref _Filter, value);
            // Every assignment is broadcast as ToeInHistoryViewModel_Filter, with null sent as an
            // empty string.
            MessagingCenter.Send<string>(string.IsNullOrEmpty(value) ? string.Empty : value, "ToeInHistoryViewModel_Filter");
        }
    }

    public ToeInHistoryViewModel()
    {
        Title = "Browse";
        Items = new ObservableCollection<ToeInHistoryItem>();

        // イベント
        OnExecuteLoadItems += new ExecuteLoadItemsEventHandler(ExecuteLoadItemsCommand);
        OnDelete += new DeleteEventHandler(Delete);
        OnUpdate += new UpdateEventHandler(Update);

        LoadItemsCommand = new Command(() =>
        {
            // The load Task is not awaited, so the command returns while loading continues.
            OnExecuteLoadItems.Invoke(this, EventArgs.Empty);
        });

        // 同報通知.
        MessagingCenter.Subscribe<ToeInDetailViewModel, ToeInHistoryItem>(this, "DeleteItem", (obj, item) =>
        {
            // Runs Delete for each DeleteItem message; the Task it returns is discarded.
            OnDelete.Invoke(this, item);
        });
        MessagingCenter.Subscribe<ToeInDetailViewModel, ToeInHistoryItem>(this, "UpdateItem", (obj, item) =>
        {
            OnUpdate.Invoke(this, item);
        });
    }

    private async Task ExecuteLoadItemsCommand(object sender, EventArgs e)
    {
        // Ignores a second request while one load is running, so Items is not cleared during a
        // fill.
        if (IsBusy)
            return;

        IsBusy = true;

        try
        {
            Items.Clear();
            // Failures are swallowed, which can leave Items empty or partial; IsBusy is reset
            // either way in finally.
            var items = await ToeInDataStore.GetItemsAsync(true);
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
    /// Removes the instance from the bound collection first, then deletes it by ID from the store.
    /// </summary>
    private async Task Delete(object? sender, ToeInHistoryItem item)
    {
        // Remove.
        Items.Remove(item);
        // Delete.
        await ToeInDataStore.DeleteItemAsync(item.ID);
    }

    private async Task Update(object? sender, ToeInHistoryItem item)
    {
        // Update.
        await ToeInDataStore.UpdateItemAsync(item);
    }

    /// <summary>
    /// Until this is called, MessagingCenter keeps routing DeleteItem and UpdateItem messages to
    /// this instance.
    /// </summary>
    public void UnsubscribeMessagingCenter()
    {
        // 同報通知.
        MessagingCenter.Unsubscribe<ToeInDetailViewModel, ToeInHistoryItem>(this, "DeleteItem");
        MessagingCenter.Unsubscribe<ToeInDetailViewModel, ToeInHistoryItem>(this, "UpdateItem");
        // イベント
        if (OnExecuteLoadItems != null) { OnExecuteLoadItems -= new ExecuteLoadItemsEventHandler(ExecuteLoadItemsCommand); OnExecuteLoadItems = null; }
        if (OnDelete != null) { OnDelete -= new DeleteEventHandler(Delete); OnDelete = null; }
        if (OnUpdate != null) { OnUpdate -= new UpdateEventHandler(Update); OnUpdate = null; }
    }
}
