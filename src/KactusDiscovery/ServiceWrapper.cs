using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Builds the WCF channel of contract T to the application server at
    /// net.tcp://{server}/{service}, server being host:port and service the service's name.
    /// net.tcp gives the session that the contract requires.
    /// </summary>
    public class ServiceWrapper<T>
    {
        ChannelFactory<T> factory;

        public ServiceWrapper(string server, string service)
        {
            factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), new EndpointAddress("net.tcp://" + server + "/" + service));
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
