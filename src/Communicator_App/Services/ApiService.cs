using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace Communicator_App.Services;

public interface IApiService
{
	string GetUser();
	Task<bool> Login(string user, string password);
	Task UpdatePushToken(string token);
}

public class ApiService : IApiService
{
	public static string BaseUrl = "http://localhost:5000/";
	private static readonly HttpClient client = new();
	private static string LoginFile => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "login");

	public string GetUser() => File.ReadAllText(LoginFile);

	public async Task<bool> Login(string user, string password)
	{
		var form = new FormUrlEncodedContent(new Dictionary<string, string> { ["user"] = user, ["password"] = password });
		var response = await client.PostAsync(BaseUrl + "login", form);
		if (response.StatusCode == HttpStatusCode.Unauthorized)
			return false;
		response.EnsureSuccessStatusCode();
		File.WriteAllText(LoginFile, user);
		return true;
	}

	public async Task UpdatePushToken(string token)
	{
		var form = new FormUrlEncodedContent(new Dictionary<string, string> { ["user"] = GetUser(), ["token"] = token });
		(await client.PostAsync(BaseUrl + "token", form)).EnsureSuccessStatusCode();
	}
}
