using System;
using System.Collections.Generic;
using Communicator_App.Models;
using Xamarin.Forms;

namespace Communicator_App.Services;

public interface IDialer
{
	void StartService();
}

public class Dialer(IPushService pushService, IDataStore<Item> history) : IDialer
{
	public void StartService() => pushService.PushReceived += OnPushReceived;

	private void OnPushReceived(Dictionary<string, string> data)
	{
		if (!data.TryGetValue("number", out var number))
			return;
		Device.OpenUri(new Uri("tel:" + number));
		history.AddItemAsync(new Item { Text = number, Description = DateTime.Now.ToString() });
	}
}
