/*
 * Keeps toe-in history items in an in-memory list, loaded from ToeInHistoryRepository when
 * constructed and reloaded by ReLoadAsync. The async methods all finish immediately against that
 * list. Add and delete touch only the list, not the repository, and GetItemsAsync returns the same
 * list instance.
 */
using DalbeTix.Database;

namespace DalbeTix.Services;

public class ToeInHistoryDataStore : IDataStore<ToeInHistoryItem>
{
    private List<ToeInHistoryItem> items = null;

    public ToeInHistoryDataStore()
    {
        this.items = new List<ToeInHistoryItem>();
        // Database から取得する.
        var toeInHistoryRepository = new Database.ToeInHistoryRepository();
        this.items.AddRange(toeInHistoryRepository.GetItems());
    }

    public async Task<bool> AddItemAsync(ToeInHistoryItem item)
    {
        items.Add(item);
        return await Task.FromResult(true);
    }

    public async Task<bool> UpdateItemAsync(ToeInHistoryItem item)
    {
        return await Task.FromResult(true);
    }

    public async Task<bool> DeleteItemAsync(int id)
    {
        // A missing ID leaves oldItem null; removing null changes nothing, and true is returned
        // anyway.
        var oldItem = items.Where((ToeInHistoryItem arg) => arg.ID == id).FirstOrDefault();
        items.Remove(oldItem);

        return await Task.FromResult(true);
    }

    public async Task<ToeInHistoryItem> GetItemAsync(int id)
    {
        return await Task.FromResult(items.FirstOrDefault(s => s.ID == id));
    }

    public async Task<IEnumerable<ToeInHistoryItem>> GetItemsAsync(bool forceRefresh = false)
    {
        return await Task.FromResult(items);
    }

    /// <summary>
    /// Database から再読み込みする.
    /// </summary>
    /// <returns></returns>
    public async Task<bool> ReLoadAsync()
    {
        // The same list object is cleared and refilled, so anyone holding it from GetItemsAsync
        // sees the reloaded rows.
        this.items.Clear();
        // Database から取得する.
        var toeInHistoryRepository = new Database.ToeInHistoryRepository();
        this.items.AddRange(toeInHistoryRepository.GetItems());
        return await Task.FromResult(true);
    }
}
