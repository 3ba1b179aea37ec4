// Stand-in for the Android head: MainActivity, the push receiver and the user, as lines (see README.md).
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Communicator_App.Droid;

public static class Program
{
	public static void Main()
	{
		Forms.Init();
		Application app = new App();
		for (var line = ""; line != null; line = Console.ReadLine())
		{
			var words = line.Split(' ');
			if (words[0] == "token")
				MessagingCenter.Send(app, "token", words[1]);
			if (words[0] == "notification")
				MessagingCenter.Send(app, "notification", words.Skip(1).ToDictionary(word => word.Split('=')[0], word => word.Split('=')[1]));
			if (words[0] == "system_alert_window")
				MessagingCenter.Send(app, "system_alert_window", words[1] == "true");
			if (words[0] == "type")
				Views().OfType<Entry>().ElementAt(int.Parse(words[1])).Text = string.Join(" ", words.Skip(2));
			if (words[0] == "tap")
				Views().OfType<Button>().First(button => button.Text == line.Substring(4)).Command.Execute(null);
			if (words[0] == "go")
				Shell.Current.GoToAsync("//" + words[1]).Wait();

			Console.WriteLine(Shell.Current.CurrentState.Location);
			foreach (var view in Views().Where(view => view is Label || view is Entry || view is Button))
				Console.WriteLine("  " + view.GetType().Name + ": " + ((dynamic)view).Text);
		}
	}

	public static IEnumerable<Element> Views(Element element = null) =>
		(element ?? Shell.Current.CurrentPage).LogicalChildren.SelectMany(child => Views(child).Prepend(child));
}
