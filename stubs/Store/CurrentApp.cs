// Stand-in for the platform's app store. The licence answers trial (unpaid), a purchase request
// leaves it so, and only a test's own call may set it paid.
namespace Store
{
	public class LicenseInformation
	{
		public bool IsTrial { get; internal set; } = true;
	}

	public static class CurrentApp
	{
		public static LicenseInformation LicenseInformation { get; } = new LicenseInformation();

		/// <summary>Asks the store for the full game; the stand-in sells nothing, so the licence stays trial.</summary>
		public static void RequestAppPurchase()
		{
			PurchaseRequests++;
		}

		/// <summary>How many purchase requests the store was asked for; a test reads it.</summary>
		internal static int PurchaseRequests;

		/// <summary>For a test's own call only.</summary>
		internal static void SetPaidForTest(bool paid)
		{
			LicenseInformation.IsTrial = !paid;
		}
	}
}
