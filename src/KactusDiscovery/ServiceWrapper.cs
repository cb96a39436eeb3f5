using System.ServiceModel;

namespace KactusDiscovery
{
    // Localiza el servidor de aplicaciones Kactus y abre el canal WCF hacia él,
    // como la conexión DCOM tomaba el nombre del equipo y el del servidor.
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        // servidor: equipo, o equipo:puerto; servicio: nombre del servicio
        public ServiceWrapper(string servidor, string servicio)
        {
            var binding = new NetTcpBinding(SecurityMode.Transport);
            var factory = new ChannelFactory<T>(binding, new EndpointAddress("net.tcp://" + servidor + "/" + servicio));
            Channel = factory.CreateChannel();
        }
    }
}
