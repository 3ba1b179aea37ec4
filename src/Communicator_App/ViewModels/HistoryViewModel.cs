using System.Collections.ObjectModel;
using Communicator_App.Models;
using Communicator_App.Services;
using Xamarin.Forms;

namespace Communicator_App.ViewModels;

public class HistoryViewModel(IDataStore<Item> dataStore) : BindableObject
{
	public ObservableCollection<Item> Items { get; } = new();

	public async void OnAppearing()
	{
		Items.Clear();
		foreach (var item in await dataStore.GetItemsAsync())
			Items.Add(item);
	}
}
