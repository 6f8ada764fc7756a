// Stand-in for Cafe Bazaar's Unity IAB plugin (BazaarPlugin; the Bazaar app is not on this machine):
// the shared store stand-in of stubs/IabStandIn under the plugin's names.
namespace BazaarPlugin
{
    public class BazaarIAB : IabStandIn.Store<BazaarPurchase, BazaarSkuInfo, IABEventManager> { }

    public class IABEventManager : IabStandIn.EventHub<BazaarPurchase, BazaarSkuInfo, IABEventManager> { }

    public class BazaarPurchase : IabStandIn.Purchase { }

    public class BazaarSkuInfo : IabStandIn.SkuInfo { }
}
