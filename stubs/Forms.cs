// Stand-in for Xamarin.Forms' Android platform: prints and keeps opened URIs; unused members throw.
using System;
using System.Collections.Generic;
using System.Reflection;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms;

public class Forms : DispatchProxy, ISystemResourcesProvider
{
	public static readonly List<Uri> OpenedUris = new();

	public static void Init()
	{
		Device.PlatformServices = Create<IPlatformServices, Forms>();
		DependencyService.RegisterSingleton<ISystemResourcesProvider>(new Forms());
	}

	public IResourceDictionary GetSystemResources() => new ResourceDictionary();

	protected override object Invoke(MethodInfo method, object[] args)
	{
		switch (method.Name)
		{
			case "get_IsInvokeRequired": return false;
			case "get_RuntimePlatform": return Device.Android;
			case "get_RequestedTheme": return OSAppTheme.Unspecified;
			case "GetAssemblies": return AppDomain.CurrentDomain.GetAssemblies();
			case "BeginInvokeOnMainThread": ((Action)args[0])(); return null;
			case "OpenUriAction": Console.WriteLine("open " + args[0]); OpenedUris.Add((Uri)args[0]); return null;
			default: throw new NotImplementedException(method.Name);
		}
	}
}
