using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Builds the WCF channel of contract T to the application server at
    /// net.tcp://{valueA}/{valueB}, valueA being the server as host:port and valueB the service's
    /// name. net.tcp gives the session that the contract requires.
    /// </summary>
    public class ServiceWrapper<T>
    {
        ChannelFactory<T> factory;

        public ServiceWrapper(string valueA, string valueB)
        {
            factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), new EndpointAddress("net.tcp://" + valueA + "/" + valueB));
        }

        /// <summary>
        /// A new channel from the factory.
        /// </summary>
        public T Channel
        {
            get
            {
                return factory.CreateChannel();
            }
        }
    }
}
