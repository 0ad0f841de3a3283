/*
 * Exposes a remote service to COM clients by forwarding each IKNmCesan and IAppServer call to a
 * WCF channel of IKNmCesanWCF. COM variants such as DBNull or a bare object are reshaped into the
 * object arrays that contract takes. Set_Appserver must run first to create the channel.
 * ProgramLogin records its input so InicializaServer can later rebuild the channel and log in
 * again, which a session-required contract needs on a fresh channel. On a CommunicationException
 * or TimeoutException some methods rebuild and retry once while others report the error, most
 * other failures are rethrown as COMException, and Dispose closes or aborts the channel.
 */
using System;
using Midas;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KNmCesanBD.ServiceReference;

namespace KNmCesanBD
{
    /// <summary>
    /// AutoDual makes the class's own public members callable from COM through both early and late
    /// binding, alongside the two interfaces it implements.
    /// </summary>
    [Guid("6163D478-D10F-4D29-B3CA-48D5E2CE4BCB")]
    [ComVisible(true), ClassInterface(ClassInterfaceType.AutoDual)]
    [ProgId("KNmCesanBD.KNmCesan")]
    public class KNmCesan:IKNmCesan,IAppServer,IDisposable
    {
        /// <summary>
        /// Channel to the service, replaced each time Set_Appserver runs, including during
        /// InicializaServer.
        /// </summary>
        IKNmCesanWCF com;
        /// <summary>
        /// Login input kept by ProgramLogin so InicializaServer can replay the same login on a new
        /// channel.
        /// </summary>
        object g_data_in;
        /// <summary>
        /// These two receive the output and error text of a replayed login; only the error text is
        /// read, to build the exception when the replay fails.
        /// </summary>
        object g_data_out;
        string g_Txterror;

        /// <summary>
        /// Endpoint values kept so a rebuilt channel reconnects to the same server and service.
        /// </summary>
        string g_servidor;
        string g_servicio;

        /// <summary>
        /// User-facing text (inactivity time exceeded, sign in again) appended to the exception
        /// type name when a communication or timeout error is reported instead of retried.
        /// </summary>
        String Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";


        public KNmCesan() {}

        /// <summary>
        /// Rebuilds the channel from the stored endpoint and logs in again with the stored input.
        /// Only a return of 1 counts as failure; ProgramLogin returns 0 on its own communication or
        /// timeout error, so the caller goes on to its retry anyway.
        /// </summary>
        void InicializaServer()
        {
            Set_Appserver(g_servidor, g_servicio);
            int i = ProgramLogin(g_data_in, out g_data_out, out g_Txterror);
            if (i == 1)
                throw new COMException(g_Txterror);
        }

        public void Set_Appserver(string servidor, string servicio)
        {
            g_servidor = servidor;
            g_servicio = servicio;
            // The channel comes from KactusDiscovery.ServiceWrapper for the given server and
            // service.
            com = new KactusDiscovery.ServiceWrapper<IKNmCesanWCF>(servidor, servicio).Channel;

        }
        #region IAppServer Members

        /// <summary>
        /// The catch order matters: FaultException derives from CommunicationException, so it must
        /// be caught first or service faults would trigger a reconnect instead of being reported.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors,
                                      out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object x = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result is returned as DBNull.Value so the COM caller receives a Null
                // variant.
                if (x == null)
                    return DBNull.Value;
                return x;
            }
            catch (FaultException ex)
            {

                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // Reconnect and retry once; an exception thrown inside this catch block is not
                // handled by the sibling catches and leaves the method as thrown.
                InicializaServer();
                object x = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (x == null)
                    return DBNull.Value;
                return x;

            }
            catch (TimeoutException)
            {
                InicializaServer();
                object x = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (x == null)
                    return DBNull.Value;
                return x;
            }
            catch (Exception ex)
            {
                // The full type name is prefixed so the caller can tell the kind of failure, for
                // example System.InvalidOperationException followed by its message.
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // The contract takes a string and an object array, so COM's null and DBNull are turned
            // into empty values first.
            if (CommandText == null)
                CommandText = "";
            if (Params is DBNull)
                Params = "";
            object[] p;

            // Arrays pass through unchanged, while anything else is wrapped in a one-element
            // array. For example, DBNull becomes "" and then [""], and a scalar 5 becomes [5].
            if (Params is object[] && (!(Params is DBNull)))
                p = (object[])Params;
            else
            {
                p = new object[1];
                p[0] = Params;
            }
            try
            {
                object ret= com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref p, ref OwnerData);
                // After the call the caller's Params always comes back as an empty string, not the
                // array the service may have written into p.
                Params = "";
                return ret;

            }
            catch (FaultException ex)
            {

                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // Same one-shot reconnect and retry as AS_ApplyUpdates, reusing the already
                // prepared p.
                InicializaServer();
                object ret = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref p, ref OwnerData);
                Params = "";
                return ret;

            }
            catch (TimeoutException)
            {
                InicializaServer();
                object ret = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref p, ref OwnerData);
                Params = "";
                return ret;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName+ ex.Message);
            }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] p;

            // Data must be DBNull or an object array. The cast sits outside the try block, so any
            // other value surfaces as InvalidCastException rather than a COMException.
            if (!(Data is DBNull))
                p = (object[])Data;
            else
            {
                p = new object[1];
                p[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, p);
            }
            catch (FaultException ex)
            {

                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // Only a communication error is retried here; a timeout is reported with the
                // inactivity text instead.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, p);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException ex)
            {

                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // Retried once after a reconnect, as in AS_DataRequest.
                InicializaServer();
                return com.AS_GetProviderNames();

            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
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

                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // OwnerData is passed by reference again on the retry, so the caller sees whatever
                // the second call returned.
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType,
                                    ref object OwnerData)
        {
            try
            {
                // Row is passed as is, with no DBNull or array reshaping.
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params,
                               ref object OwnerData)
        {
            try
            {
                // No reconnect here: both communication and timeout errors go straight back to the
                // caller as COMException.
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Stored before the call so that even a failed login can later be replayed by
                // InicializaServer.
                g_data_in = p_data_in;
                // p_data_in must be an object array; any other type raises InvalidCastException,
                // which the last catch turns into a COMException.
                object[] p_ArrayIn = (object[])p_data_in;
                object[] p_ArrayOut;
                int i = com.ProgramLogin(p_ArrayIn, out p_ArrayOut, out p_txtError);
                p_data_out = p_ArrayOut;
                return i;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Communication and timeout errors are not thrown. The method returns 0 with a
                // boxed 0 as output and the exception message as error text, so the caller must
                // inspect p_txtError.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (TimeoutException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.Message);
            }
        }

        #endregion
        #region IKNmCesan Members
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] p_ArrayIn;

            // DBNull is replaced by [""] so the contract always receives an array; the cast of any
            // other value runs before the try block.
            if (pDataIN is DBNull)
            {
                p_ArrayIn = new object[1];
                p_ArrayIn[0] = "";
            }
            else
                p_ArrayIn = (object[])pDataIN;

            try
            {
                object[] p_ArrayOut;
                int i = com.Generic(p_ArrayIn, out p_ArrayOut);
                pDataOUT = p_ArrayOut;
                return i;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Generic never reconnects; communication and timeout errors both report the
                // inactivity text.
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }


            
        }
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // These messages separate the type name and the text with two spaces, unlike the
                // AS_ methods above.
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                // No reconnect here; any failure is reported as a COMException.
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }


        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua,
                                              out object pDataOUT)
        {
            try
            {
                // pArrPrograma must be an object array; the cast is inside the try, so a wrong
                // type comes back as a COMException with the InvalidCastException name.
                object[] pArregloPrograma = (object[])pArrPrograma;
                object[] p_ArrayOut;
                com.BuscarPathProgramaArreglo(pArregloPrograma, pStParams, pStTipUsua, pStCodUsua,
                                              out p_ArrayOut);
                pDataOUT = p_ArrayOut;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] pDataIn = (object[])pDataIN;
                // The integer result is passed through unchanged.
                return com.GenerarRMT(pDataIn);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                // Same conversion as GenerarRMT, with no result returned.
                object[] p_dataIn = (object[])pDataIN;
                com.AsignaEmpresa(p_dataIn);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }


            
        }

        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                // EjecutarSQL is one of the methods that reconnect and retry once on both
                // communication and timeout errors.
                object[] p_DataIn = (object[])pDataIN;
                object[] p_DataOut;
                int i=com.EjecutarSQL(p_DataIn, out p_DataOut, out pStError);
                pDataOUT = p_DataOut;
                return i;

            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // The retry recasts pDataIN and repeats the call on the rebuilt channel; pStError
                // and pDataOUT come from this second call.
                InicializaServer();
                object[] p_DataIn = (object[])pDataIN;
                object[] p_DataOut;
                int i=com.EjecutarSQL(p_DataIn, out p_DataOut, out pStError);
                pDataOUT = p_DataOut;
                return i;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object[] p_DataIn = (object[])pDataIN;
                object[] p_DataOut;
                int i = com.EjecutarSQL(p_DataIn, out p_DataOut, out pStError);
                pDataOUT = p_DataOut;
                return i;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public int GenerarReporte(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] p_dataIN = (object[])pDataIn;
                object[] p_dataOut;
                // No retry here; communication and timeout failures are reported with the
                // inactivity text.
                int i = com.GenerarReporte(p_dataIN, out p_dataOut, out pStError);
                pDataOut = p_dataOut;
                return i;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex )
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        #endregion
        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }
        public void Dispose()
        {
            // A faulted WCF channel cannot be closed, since Close would throw, so it is aborted; a
            // healthy channel is closed normally. The casts rely on WCF channel proxies
            // implementing IClientChannel.
            if (com != null)
            {
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                    ((IClientChannel)com).Abort();
                else
                    ((IClientChannel)com).Close();
            }
        }
    }
}
