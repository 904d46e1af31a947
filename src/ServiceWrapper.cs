/*
 * Opens a WCF channel of contract T over net.tcp, with security off, to the KWfNtranWCF endpoint
 * at the given host and port.
 */
namespace KactusDiscovery
{
    using System.ServiceModel;

    public class ServiceWrapper<T>
    {
        public T Channel;

        public ServiceWrapper(string servidor, string puerto)
        {
            NetTcpBinding binding = new NetTcpBinding(SecurityMode.None);
            EndpointAddress direccion = new EndpointAddress("net.tcp://" + servidor + ":" + puerto + "/KWfNtranWCF");
            Channel = new ChannelFactory<T>(binding, direccion).CreateChannel();
        }
    }
}
