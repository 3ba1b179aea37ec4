// Stand-in for Xamarin.Android's ResourceIdManager: the head has no resource ids to update here.
namespace Android.Runtime;

public static class ResourceIdManager
{
	public static void UpdateIdValues()
	{
	}
}
