// Stand-in for the app store behind Unity IAP: the one switch a test may set to approve purchases.
namespace EngineHost
{
    public static class Store
    {
        // false (always, unless a test's own code sets it): every purchase is answered unpaid.
        public static bool approvePurchases;
    }
}
