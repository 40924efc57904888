/*
 * Holds measurement history items in an in-memory list that the constructor fills from
 * MeasurementHistoryRepository and ReLoadAsync refills. Every async method completes at once on
 * that list. Adding and deleting change only the list and never write to the repository.
 * GetItemsAsync returns the list instance itself, so callers see later changes made here.
 */
using DalbeTix.Database;

namespace DalbeTix.Services;

public class MeasurementHistoryDataStore : IDataStore<Database.MeasurementHistoryItem>
{
    private List<Database.MeasurementHistoryItem> items = null;

    public MeasurementHistoryDataStore()
    {
        this.items = new List<Database.MeasurementHistoryItem>();
        // Database から取得する.
        var measurementHistoryRepository = new Database.MeasurementHistoryRepository();
        this.items.AddRange(measurementHistoryRepository.GetItems());
    }

    public async Task<bool> AddItemAsync(MeasurementHistoryItem item)
    {
        items.Add(item);
        return await Task.FromResult(true);
    }

    public async Task<bool> UpdateItemAsync(MeasurementHistoryItem item)
    {
        return await Task.FromResult(true);
    }

    public async Task<bool> DeleteItemAsync(int id)
    {
        // When no item has this ID, oldItem is null, Remove finds nothing, and the method still
        // reports true.
        var oldItem = items.Where((MeasurementHistoryItem arg) => arg.ID == id).FirstOrDefault();
        items.Remove(oldItem);

        return await Task.FromResult(true);
    }

    public async Task<MeasurementHistoryItem> GetItemAsync(int id)
    {
        return await Task.FromResult(items.FirstOrDefault(s => s.ID == id));
    }

    public async Task<IEnumerable<MeasurementHistoryItem>> GetItemsAsync(bool forceRefresh = false)
    {
        return await Task.FromResult(items);
    }

    /// <summary>
    /// Database から再読み込みする.
    /// </summary>
    /// <returns></returns>
    public async Task<bool> ReLoadAsync()
    {
        // Clearing first makes a reload replace the contents instead of appending a second copy of
        // every row.
        this.items.Clear();
        // Database から取得する.
        var measurementHistoryRepository = new Database.MeasurementHistoryRepository();
        this.items.AddRange(measurementHistoryRepository.GetItems());
        return await Task.FromResult(true);
    }
}
