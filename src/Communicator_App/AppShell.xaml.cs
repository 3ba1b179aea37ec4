using Xamarin.Forms;

namespace Communicator_App;

public partial class AppShell : Shell
{
	public AppShell()
	{
		InitializeComponent();
	}
}
