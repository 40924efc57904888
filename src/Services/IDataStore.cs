namespace DalbeTix.Services;

/// <summary>
/// A history store; the measurement and toe-in stores implement it.
/// </summary>
public interface IDataStore<T>
{
    Task<bool> AddItemAsync(T item);
    Task<bool> UpdateItemAsync(T item);
    Task<bool> DeleteItemAsync(int id);
    Task<T> GetItemAsync(int id);
    Task<IEnumerable<T>> GetItemsAsync(bool forceRefresh = false);
    Task<bool> ReLoadAsync();
}
