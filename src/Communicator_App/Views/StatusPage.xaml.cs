using Communicator_App.ViewModels;
using TinyIoC;
using Xamarin.Forms;

namespace Communicator_App.Views;

public partial class StatusPage : ContentPage
{
	public StatusPage()
	{
		InitializeComponent();
		BindingContext = TinyIoCContainer.Current.Resolve<StatusViewModel>();
	}

	protected override void OnAppearing() => ((StatusViewModel)BindingContext).OnAppearing();
}
