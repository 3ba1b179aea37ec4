using Communicator_App.ViewModels;
using TinyIoC;
using Xamarin.Forms;

namespace Communicator_App.Views;

public partial class LoginPage : ContentPage
{
	public LoginPage()
	{
		InitializeComponent();
		BindingContext = TinyIoCContainer.Current.Resolve<LoginViewModel>();
	}
}
