using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Text;
using AppServer;
using AppServerClient;
using Xunit;

namespace AppServerClient.Tests
{
    // Cada prueba llama a KNmPmofs como su cliente COM, contra el stand-in abierto en este proceso.
    public class KNmPmofsTests : IDisposable
    {
        /// <summary>
        /// Every test opens a host on this same port. That works only because xUnit runs the tests
        /// of one class one after another by default.
        /// </summary>
        const int Puerto = 8097;
        /// <summary>
        /// The field initializer runs before the constructor, so the host is already listening when
        /// Set_Appserver runs. It is not readonly, because CaeLaConexion replaces it.
        /// </summary>
        ServiceHost host = ServicioAppServer.Abrir(Puerto);
        readonly KNmPmofs cliente = new KNmPmofs();
        object salida;
        string error;
        object ownerData;

        public KNmPmofsTests()
        {
            ((IKNmPmofs)cliente).Set_Appserver("localhost:" + Puerto, "KNmPmofs");
        }

        public void Dispose()
        {
            host.Abort();
        }

        /// <summary>
        /// Conectado returns the client as IKNmPmofs so that a test can chain its call onto the
        /// login. It leaves in salida the login output that the first test checks.
        /// </summary>
        IKNmPmofs Conectado()
        {
            Assert.Equal(0, cliente.ProgramLogin(new object[] { "ana" }, out salida, out error));
            return cliente;
        }

        [Fact]
        public void ProgramLogin_DevuelveElUsuarioYRechazaElVacioOSinServidor()
        {
            Conectado();
            Assert.Equal(new object[] { "ana" }, salida);
            Assert.Equal(1, cliente.ProgramLogin(new object[] { "" }, out salida, out error));
            Assert.Equal("Usuario no válido", error);
            host.Abort();
            // With the host aborted, the test expects the client to report the lost server as a
            // return value of 1 rather than as an exception.
            Assert.Equal(1, cliente.ProgramLogin(new object[] { "ana" }, out salida, out error));
        }

        [Fact]
        public void DatosDelProveedor_SeGuardanYSeLeen()
        {
            Conectado();
            Midas.IAppServer midas = cliente;
            var paquete = Encoding.UTF8.GetBytes("EMPLEADOS");
            int cuenta;
            Assert.Equal(DBNull.Value, midas.AS_ApplyUpdates("dspDatos", paquete, 0, out cuenta, ref ownerData));
            Assert.Contains("dspDatos", (string)midas.AS_GetProviderNames());
            object parametros = DBNull.Value;
            Assert.Equal(paquete, midas.AS_GetRecords("dspDatos", -1, out cuenta, 0, null, ref parametros, ref ownerData));
            Assert.Equal(1, cuenta);
            Assert.Equal("", parametros);
        }

        [Fact]
        public void ComandosDelProveedor()
        {
            Conectado();
            Midas.IAppServer midas = cliente;
            object parametros = Encoding.UTF8.GetBytes("ID=1");
            midas.AS_Execute("dspComandos", "DELETE", ref parametros, ref ownerData);
            Assert.Equal("DELETE", ownerData);
            Assert.Equal(parametros, midas.AS_GetParams("dspComandos", ref ownerData));
            Assert.Equal(parametros, midas.AS_RowRequest("dspComandos", parametros, 0, ref ownerData));
            Assert.Equal(1, midas.AS_DataRequest("dspComandos", DBNull.Value));
        }

        [Fact]
        public void Generic_DevuelveLoRecibido()
        {
            Assert.Equal(2, Conectado().Generic(new object[] { "a", 2 }, out salida));
            Assert.Equal(new object[] { "a", 2 }, salida);
        }

        [Fact]
        public void BuscarFechaServidor_DevuelveLaFechaDelServidor()
        {
            // Client and server share the machine clock in this process, so one minute of margin
            // either way is enough.
            Assert.InRange(Conectado().BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidas_LlegaAlServidor()
        {
            Conectado().ActualizarSalidas("NMPRUEBA");
            // The queue can be read directly because the server runs in the test process.
            Assert.Contains("NMPRUEBA", ServicioAppServer.ProgramasActualizados);
        }

        [Fact]
        public void BuscarPathProgramaArreglo_DevuelveUnaRutaPorPrograma()
        {
            Conectado().BuscarPathProgramaArreglo(new object[] { "P1", "P2" }, "/x", "A", "ana", out salida);
            Assert.Equal(new object[] { "P1.exe /x", "P2.exe /x" }, salida);
        }

        [Fact]
        public void GenerarRMT_DevuelveLosElementosRecibidos()
        {
            Assert.Equal(3, Conectado().GenerarRMT(new object[] { "a", "b", "c" }));
        }

        [Fact]
        public void Procesar_YProgreso()
        {
            Assert.Equal(0, Conectado().Procesar(new object[] { "a", "b" }, out salida, out error));
            // Procesar stores 100 in the progreso field of the session's server instance and
            // returns the element count, 2. Progreso then reads that field within the same
            // session.
            Assert.Equal(new object[] { 2 }, salida);
            Assert.Equal(0, cliente.Progreso(new object[] { "" }, out salida, out error));
            Assert.Equal(new object[] { 100 }, salida);
            host.Abort();
            Assert.Equal(1, cliente.Procesar(new object[] { "a" }, out salida, out error));
        }

        [Fact]
        public void AsignaEmpresa_YEjecutarSQL()
        {
            Conectado().AsignaEmpresa(new object[] { "E01" });
            Assert.Equal(0, cliente.EjecutarSQL(new object[] { "SELECT 1" }, out salida, out error));
            Assert.Equal(new object[] { "ana", "E01", "SELECT 1" }, salida);
            Assert.Equal(1, cliente.EjecutarSQL(new object[] { "" }, out salida, out error));
            Assert.Equal("Sentencia vacía", error);
        }

        [Fact]
        public void Dispose_CierraElCanal()
        {
            Conectado();
            cliente.Dispose();
            Assert.Throws<COMException>(() => cliente.Generic(new object[] { "a" }, out salida));
        }

        [Fact]
        public void FallaDelServidor_LlegaComoCOMException()
        {
            var ex = Assert.Throws<COMException>(() => cliente.Generic(new object[] { "a" }, out salida));
            Assert.Equal("Sesión no iniciada", ex.Message);
        }

        [Fact]
        public void ConexionCaida_ReconectaSinRepetirLaLlamada()
        {
            Conectado();
            Midas.IAppServer midas = cliente;
            int cuenta;
            CaeLaConexion();
            Assert.Throws<COMException>(() => cliente.EjecutarSQL(new object[] { "SELECT 1" }, out salida, out error));
            // After the drop, the first call fails and the next one succeeds. Its output has "ana"
            // but a null company, so the client logged in again on the new session but did not
            // assign the company again.
            Assert.Equal(0, cliente.EjecutarSQL(new object[] { "SELECT 1" }, out salida, out error));
            Assert.Equal(new object[] { "ana", null, "SELECT 1" }, salida);
            CaeLaConexion();
            Assert.Throws<COMException>(() => midas.AS_ApplyUpdates("dspCaida", new byte[] { 1 }, 0, out cuenta, ref ownerData));
            // The failed update must not be sent again after reconnecting, so dspCaida never
            // reaches the server.
            Assert.DoesNotContain("dspCaida", (string)midas.AS_GetProviderNames());
            CaeLaConexion();
            Assert.Throws<COMException>(() => cliente.Generic(new object[] { "a" }, out salida));
        }

        /// <summary>
        /// Aborting and reopening on the same port kills the client's session but leaves a server
        /// it can reconnect to.
        /// </summary>
        void CaeLaConexion()
        {
            host.Abort();
            host = ServicioAppServer.Abrir(Puerto);
        }
    }
}
