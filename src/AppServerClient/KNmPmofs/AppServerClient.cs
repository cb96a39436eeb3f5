/*
 * Exposes a remote application service to COM clients by forwarding each call over a WCF channel
 * and turning WCF failures into COMException. Set_Appserver must run first: it stores the server
 * and service names and builds the channel in com, which every other method uses. ProgramLogin
 * then records its input so that InicializaServer can later rebuild the channel and log in again
 * with the same data. Several methods catch CommunicationException, and some also catch
 * TimeoutException, then call InicializaServer and repeat the call once; the rest only wrap the
 * error. Dispose closes or aborts the channel depending on its state.
 */
using System;
using System.Runtime.InteropServices;
using AppServerClient.ServiceReference;
using KactusDiscovery;
using System.ServiceModel;
namespace AppServerClient
{
    /// <summary>
    /// COM clients create this class by its ProgId and Guid, and AutoDual exposes all its public
    /// members, including the AS_ methods, through a dual class interface; changing these
    /// identifiers means clients must use the new ones.
    /// </summary>
    [ProgId("KNmPmofsBD.KNmPmofs")]
    [ComVisible(true), ClassInterface(ClassInterfaceType.AutoDual), GuidAttribute("C1660479-898B-4CE2-AA04-1ABEBB48DB00")]
    public class KNmPmofs : IKNmPmofs, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// This is the proxy channel created by Set_Appserver and replaced on every reconnect. It
        /// is null until Set_Appserver runs, so a call made earlier fails with
        /// NullReferenceException, which the catch-all handlers wrap in COMException.
        /// </summary>
        private IAppServerService com;
        /// <summary>
        /// This fixed inactivity-timeout text is appended after the exception type name in several
        /// timeout and communication errors, either directly or after two spaces.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        // Replica de varibles a la especificación "InicializarServidores" para re-inicializar servidores en caso de "Cancel 404"
        object g_data_in;
        /// <summary>
        /// These fields receive the output and error text of the replayed login. Only g_Txterror is
        /// read, as the message of the COMException thrown when the replay fails.
        /// </summary>
        object g_data_out;
        string g_Txterror;
        /// <summary>
        /// Set_Appserver sets these fields, and InicializaServer passes them back to it to build a
        /// fresh channel to the same endpoint.
        /// </summary>
        string g_servidor;
        string g_servicio;

        public KNmPmofs()
        { }


        /// <summary>
        /// Rebuilds the channel from the saved endpoint, then replays the saved login. ProgramLogin
        /// reports communication and timeout failures by returning 1, which becomes a COMException
        /// here, so the caller's repeated call is not reached after a failed login. It relies on
        /// Set_Appserver and ProgramLogin having run earlier; otherwise the saved fields are still
        /// null.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_servidor, g_servicio);

            // ProgramLogin also reassigns g_data_in, with the same value, so the replay leaves the
            // saved login input unchanged.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
            }
        }
        /***********************************************************/
        /* WCF INTERACE METHOD                                     */
        /***********************************************************/
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            // The catch order matters: FaultException derives from CommunicationException, so it
            // must be caught first, or service-side faults would trigger a reconnect and resend
            // the updates. TimeoutException is not a CommunicationException and has its own
            // handler.
            try
            {
                var result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                // A null result is returned as DBNull.Value, so the COM caller receives a database
                // null instead of a null reference.
                if (result == null)
                {
                    return DBNull.Value;
                }
                return result;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // Reconnects and sends the same delta once more. The repeated call is outside any
                // try, so an exception it raises reaches the caller without the COMException
                // wrapping.
                InicializaServer();
                var result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (result == null)
                {
                    return DBNull.Value;
                }

                return result;
            }
            catch (TimeoutException ex)
            {
                // After a timeout the channel is rebuilt for later calls, but this call is not
                // repeated. It fails with the type name directly followed by Message, e.g.
                // "System.TimeoutException" then the inactivity text.
                InicializaServer();
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // The contract needs a string and an object[], so COM values are normalised first. For
            // example, a DBNull Params becomes "", which is not an array, so the else branch sends
            // it as a one-element array holding "". An object[] from the caller is sent as it is,
            // and any other value, such as the int 5, is sent as {5}.
            if (CommandText == null)
            {
                CommandText = "";
            }
            if (Params is System.DBNull)
            {
                Params = "";
            }

            object[] v_p_params;
            if (Params is object[] && !(Params is System.DBNull))
            {
                v_p_params = (object[])Params;
            }
            else
            {
                v_p_params = new object[1];
                v_p_params[0] = Params;
            }

            try
            {
                var result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref v_p_params, ref OwnerData);
                // Params is reset to "" after the call, so whatever the service returns through
                // the ref array is not handed back to the COM caller.
                Params = "";
                return result;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                var result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref v_p_params, ref OwnerData);
                Params = "";
                return result;
            }
            catch (TimeoutException)
            {
                // Unlike AS_ApplyUpdates, a timeout here also repeats the request after
                // reconnecting.
                InicializaServer();
                var result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref v_p_params, ref OwnerData);
                Params = "";
                return result;
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }
        public object AS_DataRequest(string ProviderName, object Data)
        {

            object[] v_p_params;

            // Any non-DBNull Data is cast to object[] before the try, so a scalar raises
            // InvalidCastException without the COMException wrapping. DBNull is sent as a
            // one-element array holding "".
            if (!(Data is System.DBNull))
            {
                v_p_params = (object[])Data;
            }
            else
            {
                v_p_params = new object[1];
                v_p_params[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, v_p_params);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // Reconnects and repeats the request once. A timeout only wraps the error and does
                // not reconnect.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, v_p_params);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// This method follows the same pattern as AS_DataRequest, and so do AS_GetParams and
        /// AS_RowRequest below: one reconnect and retry on a communication failure, and no
        /// reconnect on a timeout.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {

            // AS_Execute never reconnects or retries. A communication failure becomes a
            // COMException carrying only its message, and later calls keep using the same channel.
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /***********************************************************/
        /* WCF METHOD                                              */
        /***********************************************************/
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // This value is saved before the call, so it is kept for InicializaServer even
                // when this login attempt fails.
                g_data_in = p_data_in;

                object[] out1;
                // p_data_in must be an object[]. The cast sits inside the try, so any other type
                // surfaces as a COMException through the catch-all.
                var result = com.ProgramLogin((object[])p_data_in, out out1, out p_txtError);
                p_data_out = out1;

                return result;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Communication and timeout failures are reported rather than thrown: the method
                // returns 1, with the error text in p_txtError and a boxed 0 in p_data_out.
                // InicializaServer depends on that return code of 1.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 1;
            }
            catch (TimeoutException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 1;
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
        }
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] pDataINTemp;
            // DBNull becomes a one-element array holding "". Any other value is cast before the
            // try, so a non-array raises InvalidCastException without the COMException wrapping.
            if (pDataIN is System.DBNull)
            {
                pDataINTemp = new object[1];
                pDataINTemp[0] = "";
            }
            else
            {
                pDataINTemp = (object[])pDataIN;
            }

            try
            {
                object[] out1;

                var result = com.Generic(pDataINTemp, out out1);
                pDataOUT = out1;
                return result;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Generic never reconnects. Both communication failures and timeouts become the
                // type name directly followed by the inactivity text.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// This method and the four after it wrap errors with two spaces between the type name and
        /// the text, and they never reconnect. A broken channel stays in use until Set_Appserver
        /// runs or a recovering method rebuilds it through InicializaServer.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }

        }
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] out1;
                // The array cast is inside the try, so a non-array pArrPrograma is reported
                // through the catch-all as a COMException.
                com.BuscarPathProgramaArreglo((object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out out1);
                pDataOUT = out1;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                return com.GenerarRMT((object[])pDataIN);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                com.AsignaEmpresa((object[])pDataIN);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] out1;
                var result = com.EjecutarSQL((object[])pDataIN, out out1, out pStError);
                pDataOUT = out1;
                return result;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // On a communication failure it reconnects and sends the same statement once more.
                // A timeout reconnects for later calls and then throws, without resending.
                InicializaServer();
                object[] out1;
                var result = com.EjecutarSQL((object[])pDataIN, out out1, out pStError);
                pDataOUT = out1;
                return result;
            }
            catch (TimeoutException ex)
            {
                InicializaServer();
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public int Progreso(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] out1;
                var result = com.Progreso((object[])pDataIn, out out1, out pStError);
                pDataOut = out1;
                return result;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // Both communication failures and timeouts reconnect and repeat the call once, as
                // in AS_GetRecords.
                InicializaServer();
                object[] out1;
                var result = com.Progreso((object[])pDataIn, out out1, out pStError);
                pDataOut = out1;
                return result;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object[] out1;
                var result = com.Progreso((object[])pDataIn, out out1, out pStError);
                pDataOut = out1;
                return result;
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public int Procesar(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] out1;
                var result = com.Procesar((object[])pDataIn, out out1, out pStError);
                pDataOut = out1;
                return result;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // As in ProgramLogin, communication and timeout failures return 1, with the
                // message in pStError and a boxed 0 in pDataOut, instead of throwing. No reconnect
                // happens.
                pDataOut = 0;
                pStError = ex.Message;
                return 1;
            }
            catch (TimeoutException ex)
            {
                pDataOut = 0;
                pStError = ex.Message;
                return 1;
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /***********************************************************/
        /* OBJECT METHOD                                           */
        /***********************************************************/
        public void Set_Appserver(string servidor, string servicio)
        {
            // These values are stored for InicializaServer, which calls this method again to
            // rebuild the channel after a failure.
            g_servidor = servidor;
            g_servicio = servicio;

            // Each call replaces com, so all later calls, including retries, go through the new
            // channel.
            com = new ServiceWrapper<IAppServerService>(servidor, servicio).Channel;
        }
        void OnChannelFaulted(object sender, EventArgs e)
        {
        }
        public void Dispose()
        {
            if (com != null)
            {
                // Close on a faulted WCF channel throws, so a faulted channel is aborted instead.
                // The cast requires the channel object from ServiceWrapper to also implement
                // IClientChannel.
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)com).Abort();
                }
                else
                {
                    ((IClientChannel)com).Close();
                }
            }
        }
    }
}
