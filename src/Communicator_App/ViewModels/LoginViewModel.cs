using System;
using Communicator_App.Services;
using Xamarin.Forms;

namespace Communicator_App.ViewModels;

public class LoginViewModel(IApiService apiService, IPushService pushService, IDialer dialer) : BindableObject
{
	private string message;

	public string Username { get; set; }
	public string Password { get; set; }
	public Command LoginCommand => new(Login);

	public string Message { get => message; set { message = value; OnPropertyChanged(); } }

	private async void Login()
	{
		try
		{
			if (!await apiService.Login(Username, Password))
			{
				Message = "Wrong user name or password";
				return;
			}
			if (pushService.Token != null)
				await apiService.UpdatePushToken(pushService.Token);
			dialer.StartService();
			await Shell.Current.GoToAsync("//StatusPage");
		}
		catch (Exception ex)
		{
			Message = ex.Message;
		}
	}
}
