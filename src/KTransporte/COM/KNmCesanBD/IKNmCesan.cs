/*
 * COM-visible contract for a client that sends login, generic data calls, server date lookup, SQL
 * execution and report generation to a remote service. Array data crosses COM as untyped objects.
 */
using System;
using System.Runtime.InteropServices;

namespace KNmCesanBD
{
    [Guid("EE605795-874F-48E5-8622-3478106A0EC7")]
    [ComVisible(true)]
    public interface IKNmCesan
    {
        /// <summary>
        /// In the shown implementation this creates the channel every other member uses, so it must
        /// be called first.
        /// </summary>
        void Set_Appserver(string servidor, string servicio);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN,out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma,string pStParams,string pStTipUsua,string pStCodUsua,out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
        int GenerarReporte(object pDataIn,out object pDataOut,out string pStError);
    }
}
