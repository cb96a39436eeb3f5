/*
 * Declares the COM-visible contract for the application-specific calls that KNmPmofs forwards over
 * WCF. Set_Appserver has to be called before the others, because it creates the channel they all
 * use, and ProgramLogin should follow so that reconnects can replay it.
 */
using System;
using System.Runtime.InteropServices;

namespace AppServerClient
{
    [ComVisible(true), Guid("58700E14-3EEA-46AA-9A0F-6421F9F1B63A")]
    public interface IKNmPmofs
    {
        void Set_Appserver(string servidor, string servicio);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
        int Progreso(object pDataIn, out object pDataOut, out string pStError);
        int Procesar(object pDataIn, out object pDataOut, out string pStError);
    }
}
