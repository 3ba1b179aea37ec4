using Communicator_App.Services;
using Xamarin.Forms;

namespace Communicator_App.ViewModels;

public class StatusViewModel(IApiService apiService, IPushService pushService) : BindableObject
{
	public string User { get; private set; }
	public string Token => pushService.Token;
	public bool SystemAlertWindowGranted => pushService.SystemAlertWindowGranted;

	public void OnAppearing()
	{
		User = apiService.GetUser();
		OnPropertyChanged(null);
	}
}
