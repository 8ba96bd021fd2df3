// Stand-in for the app store's in-app purchase (platform billing): it answers unpaid. Only a test's own call
// to SetPaidForTest makes it answer paid; nothing in src/, example/ or start-up calls it.
namespace Assets.FenvilorLib.Unity3D.FullVersionHelper
{
    public static class Store
    {
        private static bool _isPaid;

        /// <summary>
        /// How many purchases were asked for.
        /// </summary>
        public static int PurchaseRequests { get; private set; }

        public static bool IsFullVersionPaid
        {
            get { return _isPaid; }
        }

        /// <summary>
        /// Asks the store to sell the full version; answers whether it is paid.
        /// </summary>
        public static bool Purchase()
        {
            PurchaseRequests++;
            return _isPaid;
        }

        /// <summary>
        /// For tests only.
        /// </summary>
        public static void SetPaidForTest(bool isPaid)
        {
            _isPaid = isPaid;
        }
    }
}
