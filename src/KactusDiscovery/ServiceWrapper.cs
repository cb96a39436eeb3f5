using System.ServiceModel;

namespace KactusDiscovery
{
    // Localiza el servidor de aplicaciones Kactus y abre el canal WCF hacia él,
    // como la conexión DCOM tomaba el nombre del equipo y el del servidor.
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        // valueA: servidor (equipo, o equipo:puerto); valueB: nombre del servicio
        public ServiceWrapper(string valueA, string valueB)
        {
            var binding = new NetTcpBinding(SecurityMode.Transport);
            var factory = new ChannelFactory<T>(binding, new EndpointAddress("net.tcp://" + valueA + "/" + valueB));
            Channel = factory.CreateChannel();
        }
    }
}
