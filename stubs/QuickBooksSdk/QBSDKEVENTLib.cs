// Stand-in for the QuickBooks Desktop SDK event interop QBSDKEVENTLib: the callback that QuickBooks
// calls with each subscribed event, as part 008's handler implements it.
namespace QBSDKEVENTLib
{
    public interface IQBEventCallback
    {
        void inform(string eventXML);
    }
}
