/*
 * Generic asynchronous store contract: add, update, delete or fetch one item by string id, or list
 * all items with an optional refresh flag.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PriteTo.Services
{
    public interface IDataStore<T>
    {
        Task<bool> AddItemAsync(T item);
        Task<bool> UpdateItemAsync(T item);
        Task<bool> DeleteItemAsync(string id);
        Task<T> GetItemAsync(string id);
        Task<IEnumerable<T>> GetItemsAsync(bool forceRefresh = false);
    }
}
