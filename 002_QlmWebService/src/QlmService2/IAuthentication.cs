// Written for part 002: QlmService2.IAuthentication, the contract the server's authentication
// class QlmAuthentication.QlmAuthentication (002 QlmAuthentication/QlmAuthentication.cs) implements and no file
// declares. That class, its one implementation, holds only static members and nothing calls the contract, so it
// names no member.
namespace QlmService2
{
    public interface IAuthentication
    {
    }
}
