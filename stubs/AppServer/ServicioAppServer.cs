// Stand-in del servidor de aplicaciones Kactus: no es el servidor del fabricante ni su base de datos.
// Atiende el contrato IAppServerService por WCF (net.tcp con seguridad de transporte, una sesión por cliente) y
// calcula cada respuesta a partir de la petición, para que AppServerClient pueda ejecutarse aquí.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.ServiceModel;
using AppServerClient.ServiceReference;

namespace AppServer
{
    // IncludeExceptionDetailInFaults: en Mono, sin él la falla llega sin el mensaje de FaultException.
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class ServicioAppServer : IAppServerService
    {
        static readonly ConcurrentDictionary<string, object> datos = new ConcurrentDictionary<string, object>();
        static readonly ConcurrentDictionary<string, object> parametros = new ConcurrentDictionary<string, object>();
        public static readonly ConcurrentQueue<string> ProgramasActualizados = new ConcurrentQueue<string>();

        string usuario;
        string empresa;
        int progreso;

        static void Main(string[] args)
        {
            var puerto = args.Length > 0 ? int.Parse(args[0]) : 8090;
            var host = Abrir(puerto);
            Console.WriteLine("Servidor de aplicaciones (stand-in) en net.tcp://localhost:{0}/KNmPmofs. Enter para terminar.", puerto);
            Console.ReadLine();
            host.Close();
        }

        public static ServiceHost Abrir(int puerto)
        {
            var host = new ServiceHost(typeof(ServicioAppServer));
            host.AddServiceEndpoint(typeof(IAppServerService), new NetTcpBinding(SecurityMode.Transport), "net.tcp://localhost:" + puerto + "/KNmPmofs");
            host.Open();
            return host;
        }

        void Registra(string operacion, object entrada, bool sinSesion = false)
        {
            var lista = entrada as object[];
            Console.WriteLine("{0}: {1}", operacion, lista != null ? string.Join(", ", lista) : entrada);
            if (!sinSesion && usuario == null)
            {
                throw new FaultException("Sesión no iniciada");
            }
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Registra("ProgramLogin", pDataIN[0], true);
            var nombre = Convert.ToString(pDataIN[0]);
            if (nombre == "")
            {
                pDataOUT = null;
                pStError = "Usuario no válido";
                return 1;
            }
            usuario = nombre;
            pDataOUT = new object[] { usuario };
            pStError = "";
            return 0;
        }

        public DateTime BuscarFechaServidor()
        {
            Registra("BuscarFechaServidor", "", true);
            return DateTime.Now;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Registra("AsignaEmpresa", pDataIN[0]);
            empresa = Convert.ToString(pDataIN[0]);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Registra("EjecutarSQL", pDataIN[0]);
            var sentencia = Convert.ToString(pDataIN[0]);
            if (sentencia == "")
            {
                pDataOUT = null;
                pStError = "Sentencia vacía";
                return 1;
            }
            pDataOUT = new object[] { usuario, empresa, sentencia };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Registra("Generic", pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Registra("ActualizarSalidas", pStCodProg);
            ProgramasActualizados.Enqueue(pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Registra("BuscarPathProgramaArreglo", pArrPrograma);
            var sufijo = string.IsNullOrEmpty(pStParams) ? ".exe" : ".exe " + pStParams;
            pDataOUT = pArrPrograma.Select(programa => (object)(programa + sufijo)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Registra("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public int Procesar(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            Registra("Procesar", pDataIn);
            progreso = 100;
            pDataOut = new object[] { pDataIn.Length };
            pStError = "";
            return 0;
        }

        public int Progreso(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            Registra("Progreso", pDataIn);
            pDataOut = new object[] { progreso };
            pStError = "";
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Registra("AS_ApplyUpdates", ProviderName);
            datos[ProviderName] = Delta;
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Registra("AS_GetRecords", ProviderName);
            object paquete;
            RecsOut = datos.TryGetValue(ProviderName, out paquete) ? 1 : 0;
            return paquete;
        }

        public object AS_GetProviderNames()
        {
            Registra("AS_GetProviderNames", "");
            return string.Join(",", datos.Keys);
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Registra("AS_Execute", ProviderName);
            parametros[ProviderName] = Params;
            OwnerData = CommandText;
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Registra("AS_GetParams", ProviderName);
            object valores;
            parametros.TryGetValue(ProviderName, out valores);
            return valores;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Registra("AS_RowRequest", ProviderName);
            return Row;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Registra("AS_DataRequest", ProviderName);
            return Data.Length;
        }
    }
}
