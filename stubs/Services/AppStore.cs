// Stand-in for the app store's billing: no purchase is ever paid (the answer comes in the next frame)
// and a restore finds nothing.
using System;
using UnityEngine.StandIn;

namespace Services
{
    public static class AppStore
    {
        public static void Purchase(string sku, Action<bool> paid)
        {
            Engine.Log("app store: " + sku + " was not paid");
            Engine.NextFrame(() => paid(false));
        }

        public static void RestorePurchases()
        {
            Engine.Log("app store: no purchases to restore");
        }
    }
}
