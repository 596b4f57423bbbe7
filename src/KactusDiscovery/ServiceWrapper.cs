using System.ServiceModel;

namespace KactusDiscovery
{
    //Abre un canal WCF de tipo T con el servidor de aplicaciones, por su nombre y puerto.
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string servidor, string puerto)
        {
            var address = new EndpointAddress(string.Format("net.tcp://{0}:{1}/{2}", servidor, puerto, typeof(T).Name));
            Channel = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), address).CreateChannel();
        }
    }
}
