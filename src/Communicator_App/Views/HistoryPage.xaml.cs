using Communicator_App.ViewModels;
using TinyIoC;
using Xamarin.Forms;

namespace Communicator_App.Views;

public partial class HistoryPage : ContentPage
{
	public HistoryPage()
	{
		InitializeComponent();
		BindingContext = TinyIoCContainer.Current.Resolve<HistoryViewModel>();
	}

	protected override void OnAppearing() => ((HistoryViewModel)BindingContext).OnAppearing();
}
