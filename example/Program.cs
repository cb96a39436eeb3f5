// Ejemplo: hace la parte del programa cliente COM. Crea KNmPmofs y lo llama solo por
// IKNmPmofs y Midas.IAppServer, una vez cada miembro, e imprime lo que devuelve cada llamada.
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using AppServerClient;

namespace Ejemplo
{
    class Program
    {
        static void Main(string[] args)
        {
            var servidor = args.Length > 0 ? args[0] : "localhost:8090";
            var servicio = args.Length > 1 ? args[1] : "KNmPmofs";
            var usuario = args.Length > 2 ? args[2] : "demo";

            // Both interface variables point to this same object, so the Midas calls further down
            // run after the login made through cliente.
            var objeto = new KNmPmofs();
            IKNmPmofs cliente = objeto;
            Midas.IAppServer midas = objeto;
            object salida;
            string error;
            // ownerData starts as null and goes by ref into every AS_ call, so each call receives
            // whatever the previous one left in it.
            object ownerData = null;
            int cuenta;

            try
            {
                cliente.Set_Appserver(servidor, servicio);
                Muestra("Set_Appserver", null, servidor, servicio);

                var resultado = cliente.ProgramLogin(new object[] { usuario }, out salida, out error);
                Muestra("ProgramLogin", resultado, salida, error);
                if (resultado == 1)
                {
                    Console.WriteLine(error);
                    return;
                }

                cliente.AsignaEmpresa(new object[] { "EMPRESA01" });
                Muestra("AsignaEmpresa", null);
                resultado = cliente.EjecutarSQL(new object[] { "SELECT * FROM EMPLEADOS" }, out salida, out error);
                Muestra("EjecutarSQL", resultado, salida, error);
                resultado = cliente.Generic(new object[] { "NOMINA", 2024 }, out salida);
                Muestra("Generic", resultado, salida);
                Muestra("BuscarFechaServidor", cliente.BuscarFechaServidor());
                cliente.ActualizarSalidas("NMPROG01");
                Muestra("ActualizarSalidas", null);
                cliente.BuscarPathProgramaArreglo(new object[] { "NMPROG01", "NMPROG02" }, "/consulta", "A", usuario, out salida);
                Muestra("BuscarPathProgramaArreglo", null, salida);
                Muestra("GenerarRMT", cliente.GenerarRMT(new object[] { "R1", "R2", "R3" }));
                resultado = cliente.Procesar(new object[] { "E1", "E2" }, out salida, out error);
                Muestra("Procesar", resultado, salida, error);
                resultado = cliente.Progreso(new object[] { "" }, out salida, out error);
                Muestra("Progreso", resultado, salida, error);

                var paquete = Encoding.UTF8.GetBytes("EMPLEADOS:1,2,3");
                // C# evaluates arguments left to right, so cuenta and ownerData are read after
                // AS_ApplyUpdates returns and show the values the call produced.
                Muestra("AS_ApplyUpdates", midas.AS_ApplyUpdates("dspEmpleados", paquete, 0, out cuenta, ref ownerData), cuenta, ownerData);
                Muestra("AS_GetProviderNames", midas.AS_GetProviderNames());
                // parametros goes in by ref as DBNull.Value; if it comes back unchanged, Texto
                // prints "DBNull".
                object parametros = DBNull.Value;
                Muestra("AS_GetRecords", midas.AS_GetRecords("dspEmpleados", -1, out cuenta, 0, "", ref parametros, ref ownerData), cuenta, parametros, ownerData);
                // The same variable is reused for AS_Execute, now as bytes that Texto prints as
                // byte[] "ID=1".
                parametros = Encoding.UTF8.GetBytes("ID=1");
                midas.AS_Execute("dspEmpleados", "DELETE FROM EMPLEADOS WHERE ID = :ID", ref parametros, ref ownerData);
                Muestra("AS_Execute", null, parametros, ownerData);
                Muestra("AS_GetParams", midas.AS_GetParams("dspEmpleados", ref ownerData), ownerData);
                Muestra("AS_RowRequest", midas.AS_RowRequest("dspEmpleados", Encoding.UTF8.GetBytes("FILA:1"), 0, ref ownerData), ownerData);
                Muestra("AS_DataRequest", midas.AS_DataRequest("dspEmpleados", new object[] { "A", "B" }));

                // Dispose comes last, because the tests expect any call after it to raise
                // COMException.
                objeto.Dispose();
                Muestra("Dispose", null);
            }
            catch (COMException ex)
            {
                // Only COMException is caught; any other exception leaves Main.
                Console.WriteLine("Error: " + ex.Message);
            }
        }

        /// <summary>
        /// Void members pass null as the result, which prints as "null". For example, Generic
        /// returning 2 with salida {NOMINA, 2024} prints "Generic -&gt; 2  {NOMINA, 2024}".
        /// </summary>
        static void Muestra(string miembro, object resultado, params object[] valores)
        {
            Console.WriteLine("{0} -> {1}  {2}", miembro, Texto(resultado), string.Join("  ", valores.Select(Texto)));
        }

        static string Texto(object valor)
        {
            // Through array covariance, a string[] also matches object[]. A byte[] never does, so
            // the two checks cannot both succeed.
            var lista = valor as object[];
            var bytes = valor as byte[];
            if (lista != null)
            {
                // Nested arrays are expanded by recursion, so { "A", { "B" } } prints as {A, {B}}.
                return "{" + string.Join(", ", lista.Select(Texto)) + "}";
            }
            if (bytes != null)
            {
                return "byte[] \"" + Encoding.UTF8.GetString(bytes) + "\"";
            }
            // A DateTime from BuscarFechaServidor goes through ToString, so its format follows the
            // current culture.
            return valor == null ? "null" : valor is DBNull ? "DBNull" : valor.ToString();
        }
    }
}
