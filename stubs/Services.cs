// Stand-ins for the ads SDK (ManagerGoogle) and the store's billing (BillingManager): they print
// what was asked. Billing always answers not purchased.
using System;

public class ManagerGoogle
{
	public static readonly ManagerGoogle Instance = new ManagerGoogle();

	public void ShowFullscreenBanner()
	{
		Console.WriteLine("Ads: fullscreen banner asked for");
	}
}

public class BillingManager
{
	public static readonly BillingManager Instance = new BillingManager();

	public bool Purchase(string productId)
	{
		Console.WriteLine("Billing: purchase of " + productId + " asked for: not purchased");
		return false;
	}
}
