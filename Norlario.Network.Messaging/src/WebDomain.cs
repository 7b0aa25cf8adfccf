/*
 * Wraps a host name; ToString returns it unchanged for the ping calls.
 */
namespace Norlario.Network.Messaging
{
    public class WebDomain
    {
        string _domain;
        public WebDomain(string domain) {
            _domain = domain;
        }
        public override string ToString()
        {
            return _domain;
        }
    }
}
