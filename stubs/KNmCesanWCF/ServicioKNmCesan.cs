// Stand-in for the Kactus application server's service; see Program.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using KNmCesanBD.ServiceReference;

namespace KNmCesanWCF
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class ServicioKNmCesan : IKNmCesanWCF
    {
        static readonly Dictionary<string, object> Proveedores = new Dictionary<string, object>();
        static readonly Dictionary<string, object> Parametros = new Dictionary<string, object>();
        bool sesionIniciada;

        static void Escribir(string llamada, params object[] argumentos)
        {
            Console.WriteLine(llamada + "(" + string.Join(", ", argumentos.Select(Texto)) + ")");
        }

        static string Texto(object valor)
        {
            if (valor is IEnumerable && !(valor is string))
                return "{" + string.Join(",", ((IEnumerable)valor).Cast<object>().Select(Texto)) + "}";
            return Convert.ToString(valor);
        }

        void Llamada(string llamada, params object[] argumentos)
        {
            Escribir(llamada, argumentos);
            if (!sesionIniciada)
                throw new FaultException("Sesión no iniciada");
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Escribir("ProgramLogin", (object)pDataIN);
            string usuario = pDataIN != null && pDataIN.Length > 0 ? Convert.ToString(pDataIN[0]) : "";
            string clave = pDataIN != null && pDataIN.Length > 1 ? Convert.ToString(pDataIN[1]) : "";
            pDataOUT = null;
            pStError = usuario == "" ? "Falta el usuario" : clave == "" ? "Falta la clave" : "";
            if (pStError != "")
                return 1;
            sesionIniciada = true;
            pDataOUT = new object[] { usuario };
            return 0;
        }

        public DateTime BuscarFechaServidor()
        {
            Escribir("BuscarFechaServidor");
            return DateTime.Now;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Llamada("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            lock (Proveedores)
                Proveedores[ProviderName] = Delta;
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Llamada("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            object paquete;
            lock (Proveedores)
                if (!Proveedores.TryGetValue(ProviderName, out paquete))
                    throw new FaultException("Proveedor desconocido: " + ProviderName);
            RecsOut = 1;
            return paquete;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Llamada("AS_DataRequest", ProviderName, Data);
            return string.Join(",", Data);
        }

        public object AS_GetProviderNames()
        {
            Llamada("AS_GetProviderNames");
            lock (Proveedores)
                return string.Join(",", Proveedores.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Llamada("AS_GetParams", ProviderName, OwnerData);
            object valor;
            lock (Parametros)
                Parametros.TryGetValue(ProviderName, out valor);
            return valor;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Llamada("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Llamada("AS_Execute", ProviderName, CommandText, Params, OwnerData);
            lock (Parametros)
                Parametros[ProviderName] = Params;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Llamada("Generic", (object)pDataIN);
            pDataOUT = pDataIN;
            return 0;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Llamada("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Llamada("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma.Select(programa => (object)(programa + ".exe")).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Llamada("GenerarRMT", (object)pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Llamada("AsignaEmpresa", (object)pDataIN);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Llamada("EjecutarSQL", (object)pDataIN);
            return Responder(pDataIN, "Falta la sentencia SQL", out pDataOUT, out pStError);
        }

        public int GenerarReporte(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            Llamada("GenerarReporte", (object)pDataIn);
            return Responder(pDataIn, "Falta el nombre del reporte", out pDataOut, out pStError);
        }

        static int Responder(object[] pDataIN, string falta, out object[] pDataOUT, out string pStError)
        {
            bool vacio = Convert.ToString(pDataIN[0]) == "";
            pDataOUT = vacio ? null : pDataIN;
            pStError = vacio ? falta : "";
            return vacio ? 1 : 0;
        }
    }
}
