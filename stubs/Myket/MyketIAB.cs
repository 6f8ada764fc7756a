// Stand-in for Myket's Unity IAB plugin (MyketPlugin; the Myket app is not on this machine): the shared
// store stand-in of stubs/IabStandIn under the plugin's names (the same events as the Bazaar plugin's).
namespace MyketPlugin
{
    public class MyketIAB : IabStandIn.Store<MyketPurchase, MyketSkuInfo, IABEventManager> { }

    public class IABEventManager : IabStandIn.EventHub<MyketPurchase, MyketSkuInfo, IABEventManager> { }

    public class MyketPurchase : IabStandIn.Purchase { }

    public class MyketSkuInfo : IabStandIn.SkuInfo { }
}
