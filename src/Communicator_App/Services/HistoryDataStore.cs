using System.Collections.Generic;
using System.Threading.Tasks;
using Communicator_App.Models;

namespace Communicator_App.Services;

public interface IDataStore<T>
{
	Task<bool> AddItemAsync(T item);
	Task<IEnumerable<T>> GetItemsAsync();
}

public class HistoryDataStore : IDataStore<Item>
{
	private readonly List<Item> items = new();

	public Task<bool> AddItemAsync(Item item)
	{
		items.Insert(0, item);
		return Task.FromResult(true);
	}

	public Task<IEnumerable<Item>> GetItemsAsync() => Task.FromResult<IEnumerable<Item>>(items.ToArray());
}
