// Stand-in for the app store's purchase service: no store can be reached here, so every purchase
// answers unpaid and says so. Only a test's own call (pays, internal to the tests) makes it pay.
using System;

namespace AppStore
{
    public static class Store
    {
        internal static bool pays;

        /// <summary>Calls onPaid with the product only when the store answers paid.</summary>
        public static void Purchase(string productId, Action<string> onPaid)
        {
            Console.WriteLine($"store: {productId} " + (pays ? "paid" : "not paid, nothing granted"));
            if (pays)
                onPaid(productId);
        }
    }
}
