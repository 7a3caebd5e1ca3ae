using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Builds the WCF channel to the application server. The service of contract T listens at
    /// net.tcp://host:port/ followed by the contract's name.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string servidor, string puerto)
        {
            // servidor is the server's host and puerto its port. The contract requires a session,
            // which net.tcp gives.
            var factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress("net.tcp://" + servidor + ":" + puerto + "/" + typeof(T).Name));
            Channel = factory.CreateChannel();
            // The factory serves this channel alone, so it goes when the channel is closed or
            // aborted.
            ((ICommunicationObject)Channel).Closed += delegate { factory.Abort(); };
        }
    }
}
