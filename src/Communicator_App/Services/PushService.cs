using System;
using System.Collections.Generic;

namespace Communicator_App.Services;

public interface IPushService
{
	string Token { get; }
	bool SystemAlertWindowGranted { get; }
	event Action<Dictionary<string, string>> PushReceived;
	void NewPush(Dictionary<string, string> data);
	void NewToken(string token);
	void SetSystemAlertWindowPermissionResult(bool granted);
}

public class PushService : IPushService
{
	public string Token { get; private set; }
	public bool SystemAlertWindowGranted { get; private set; }
	public event Action<Dictionary<string, string>> PushReceived;

	public void NewPush(Dictionary<string, string> data) => PushReceived?.Invoke(data);
	public void NewToken(string token) => Token = token;
	public void SetSystemAlertWindowPermissionResult(bool granted) => SystemAlertWindowGranted = granted;
}
