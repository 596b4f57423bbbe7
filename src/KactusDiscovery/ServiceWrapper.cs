using System.ServiceModel;

namespace KactusDiscovery
{
    //Abre un canal WCF de tipo T con el servidor de aplicaciones:
    //valueA es el nombre del servidor y valueB su puerto.
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string valueA, string valueB)
        {
            var address = new EndpointAddress(string.Format("net.tcp://{0}:{1}/{2}", valueA, valueB, typeof(T).Name));
            Channel = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), address).CreateChannel();
        }
    }
}
