using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Communicator_App;
using Communicator_App.Droid;
using Communicator_App.Services;
using Communicator_Server;
using TinyIoC;
using Xamarin.Forms;
using Xunit;

public class AppTests
{
	static AppTests()
	{
		Forms.Init();
		ApiService.BaseUrl = "http://localhost:5123/";
		Server.Start(new[] { "--url", ApiService.BaseUrl, "alice:secret" });
	}

	public AppTests()
	{
		Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory().FullName);
		new App();
	}

	static List<T> Views<T>() => Program.Views().OfType<T>().ToList();

	static bool Reached(string route) => SpinWait.SpinUntil(() => Shell.Current.CurrentState.Location.ToString() == route, 3000);

	static void Send<T>(string message, T value) => MessagingCenter.Send(Application.Current, message, value);

	static void Push(string key, string value) => Send("notification", new Dictionary<string, string> { [key] = value });

	static bool LogIn(string password)
	{
		Views<Entry>()[0].Text = "alice";
		Views<Entry>()[1].Text = password;
		Views<Button>()[0].Command.Execute(null);
		return Reached("//StatusPage");
	}

	[Fact]
	public void StartsOnLoginPageAndLogsInWithTheRightPassword()
	{
		Send("token", "t1");
		Push("number", "1");
		Assert.DoesNotContain(new Uri("tel:1"), Forms.OpenedUris);
		Assert.False(LogIn("wrong"));
		Assert.Equal("Wrong user name or password", Views<Label>()[0].Text);
		Assert.True(LogIn("secret"));
		Assert.Equal("t1", Server.Tokens["alice"]);
		Assert.Equal(new[] { "User: alice", "Push token: t1", "Overlay permission: False" }, Views<Label>().Select(label => label.Text));
		Assert.Equal(Color.White, Views<Label>()[0].TextColor);
		Push("number", "1");
		Assert.Contains(new Uri("tel:1"), Forms.OpenedUris);
	}

	[Fact]
	public void SavedLoginStartsOnStatusPageWithTheDialer()
	{
		Assert.True(LogIn("secret"));
		new App();
		Assert.True(Reached("//StatusPage"));
		Send("token", "t2");
		Send("system_alert_window", true);
		Push("other", "2");
		Push("number", "3");
		Push("number", "4");
		Assert.DoesNotContain(new Uri("tel:2"), Forms.OpenedUris);
		Assert.Equal(new Uri("tel:4"), Forms.OpenedUris.Last());
		Shell.Current.GoToAsync("//HistoryPage");
		Assert.Equal("4", Views<Label>()[0].Text);
		Shell.Current.GoToAsync("//StatusPage");
		Assert.Equal("Overlay permission: True", Views<Label>()[2].Text);
		Assert.True(SpinWait.SpinUntil(() => Server.Tokens["alice"] == "t2", 3000));
	}

	class Node
	{
		public Node(Node node, App app) { }
		[TinyIoCConstructor] public Node() { }
		[TinyIoCConstructor] internal Node(Node node) { }
		[TinyIoCConstructor] protected Node(Node node, Node other) { }
		[TinyIoCConstructor] private Node(App app, App other) { }
	}

	[Fact]
	public void ContainerRefusesUnregisteredTypesAndUsesAttributedVisibleConstructors()
	{
		Assert.Throws<TinyIoCResolutionException>(() => new TinyIoCContainer().Resolve<Node>());
		Assert.Equal(new[] { 1, 0 }, TinyIoCReflectionCache.GetUsableConstructors(typeof(Node)).Select(ctor => ctor.GetParameters().Length));
	}
}
