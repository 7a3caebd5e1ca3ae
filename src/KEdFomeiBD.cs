/*
 * Exposes a remote WCF service to COM clients: KEdFomei forwards each COM call to a session
 * channel of IKEdFomeiWCF and turns service errors into COMException. Set_Appserver must run
 * first, since it builds the channel from a server and port and records them. ProgramLogin then
 * records its input so that InicializaServer can rebuild the channel and log in again. Some calls
 * take that path after a lost connection or a timeout and repeat the call once, while the rest
 * only report the failure. COM values arrive as object and are cast to or wrapped in object[]
 * before being sent, and Dispose closes or aborts the channel.
 */
using System;
using System.Runtime.InteropServices;
using KEdFomeiBD.ServiceReference;
using KactusDiscovery;
using System.ServiceModel;

namespace KEdFomeiBD
{
    /// <summary>
    /// Fixed GUID under which COM clients bind to this interface; changing it, or the order of its
    /// members, changes the contract that registered clients were built against.
    /// </summary>
    [ComVisible(true),Guid("FEE7AC2B-D926-42CD-B842-C9BE7E059A01")]
    public interface IKEdFomei
    {
        /// <summary>
        /// Must be called before any other member, because it creates the channel that every other
        /// call goes through.
        /// </summary>
        void Set_Appserver(string pStServidor, string pStPuerto);
        /// <summary>
        /// Returns the service's result code; InicializaServer treats a result of 1 as a failed
        /// login.
        /// </summary>
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }

    /// <summary>
    /// AutoDual exposes every public member, including the IAppServer methods, through a generated
    /// class interface, and the ProgId lets COM clients create the object by name.
    /// </summary>
    [ComVisible(true), Guid("2DA74A97-34C1-4A90-BF4A-522A4ABF28FA"), ClassInterface(ClassInterfaceType.AutoDual), ProgId("KEdFomeiBD.KEdFomei")]
    public class KEdFomei : IKEdFomei ,Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Channel proxy to the service, null until Set_Appserver runs. A call made earlier fails
        /// with a NullReferenceException, which the general catch of that method turns into a
        /// COMException.
        /// </summary>
        IKEdFomeiWCF com;
        /// <summary>
        /// Text appended to the exception type name when a timeout, or in some methods a lost
        /// connection, is reported instead of retried.
        /// </summary>
        string MensajeInactividad = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Last login input, replayed by InicializaServer; g_data_out and g_Txterror receive the
        /// outputs of that replayed login.
        /// </summary>
        object g_data_in;
        object g_data_out;
        string g_Txterror;
        /// <summary>
        /// Server and port from the last Set_Appserver call, reused when the channel is rebuilt.
        /// </summary>
        string g_servidor;
        string g_puerto;
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                // A null reply is returned to the COM caller as DBNull.Value.
                return com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData) ?? DBNull.Value;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                // FaultException derives from CommunicationException, so it has to be caught
                // first: a fault raised by the service is passed on as a COMException with its
                // message and without reconnecting.
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // Rebuilds the channel, replays the login and makes the call once more; an
                // exception from this second call is not wrapped and leaves the method as it is.
                InicializaServer();
                return com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData) ?? DBNull.Value;
            }
            catch (System.TimeoutException ex)
            {
                // A timeout is also retried after reconnecting here, unlike in most methods of
                // this class.
                InicializaServer();
                return com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData) ?? DBNull.Value;
            }
            catch (System.Exception ex)
            {
                // Any other error carries its full type name directly before the message, with no
                // separator.
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // A null command is sent as an empty string.
            if (CommandText == null)
            { CommandText = ""; }
            // DBNull becomes an empty string, and any value that is not already an array is
            // wrapped in a one-element array because the contract takes object[]. For example,
            // Params = 5 is sent as {5}, and DBNull is sent as {""}.
            if (Params is DBNull)
            { Params = ""; }
            object[] parms;
            if(Params is object[])
            { parms = ((object[])Params); }
            else
            {
                parms = new object[1];
                parms[0] = Params;
            }

            try
            {
                object sRes = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref parms, ref OwnerData);
                // Params is reset to an empty string for the caller; values the service writes
                // back into parms are not copied to it.
                Params = "";
                return sRes;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                InicializaServer();
                object sRes = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref parms, ref OwnerData);
                Params = "";
                return sRes;
            }
            catch (System.TimeoutException ex)
            {
                InicializaServer();
                object sRes = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref parms, ref OwnerData);
                Params = "";
                return sRes;
            }
            catch (System.Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] parms;
            // Data must be DBNull or an object[]. The cast runs before the try, so any other type
            // reaches the caller as an InvalidCastException without the COMException wrapping.
            if (!(Data is DBNull))
            { parms = ((object[])Data); }
            else
            {
                // DBNull is sent as a one-element array holding an empty string.
                parms = new object[1];
                parms[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, parms);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // Only a lost connection is retried here; a timeout is reported with the
                // inactivity message instead.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, parms);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + MensajeInactividad);
            }
            catch (System.Exception ex)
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
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                InicializaServer();
                // Same rule as AS_DataRequest: one reconnect and repeat for a lost connection,
                // none for a timeout.
                return com.AS_GetProviderNames();
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + MensajeInactividad);
            }
            catch (System.Exception ex)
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
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                InicializaServer();
                // Retried once after reconnecting; OwnerData is passed by reference to the
                // repeated call as well.
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + MensajeInactividad);
            }
            catch (System.Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                InicializaServer();
                // Retried once after reconnecting; a timeout is not retried.
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + MensajeInactividad);
            }
            catch (System.Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                // Never reconnects: a lost connection and a timeout are both reported as
                // COMException. Params and OwnerData go to the service by reference.
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + MensajeInactividad);
            }
            catch (System.Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// COM activation needs a public parameterless constructor; no channel exists until
        /// Set_Appserver is called.
        /// </summary>
        public KEdFomei()
        {
        }
      
        /// <summary>
        /// Rebuilds the channel from the stored server and port, then replays the stored login.
        /// Only a login result of 1 throws. A lost connection during the replayed login makes
        /// ProgramLogin return 0, so this method returns normally and the caller then repeats its
        /// call on the new channel.
        /// </summary>
        private void InicializaServer()
        {
            this.Set_Appserver(g_servidor, g_puerto);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }
        public void  Set_Appserver(string pStServidor, string pStPuerto)
        {
            // The address is kept so that InicializaServer can rebuild the channel later.
            g_servidor = pStServidor;
            g_puerto = pStPuerto;
            // Each call creates a new wrapper and replaces the channel. The previous channel may
            // have lost its connection, so it is aborted rather than closed.
            if (this.com != null)
            {
                ((IClientChannel)this.com).Abort();
            }
            com = new ServiceWrapper<IKEdFomeiWCF>(pStServidor, pStPuerto).Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // The input is stored before the call, so even the input of a failed login becomes
                // the data that InicializaServer replays.
                this.g_data_in = p_data_in;
                // A non-array input fails this cast inside the try and is reported as a
                // COMException through the general catch.
                object[] data_in = ((object[])p_data_in);
                object[] data_out;
                int result= com.ProgramLogin(data_in, out data_out, out p_txtError);
                p_data_out = data_out;
                return result;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // A lost connection is not thrown here: the caller gets 0, a boxed 0 as output and
                // the exception message as the error text.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (System.TimeoutException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (System.Exception ex)
            {
                throw new COMException(ex.Message);
            }
        }
		public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] data_in;
            // DBNull is sent as {""}. Any other value must be an object[], and because the cast
            // happens before the try, a wrong type escapes as an InvalidCastException.
            if (pDataIN is DBNull)
            {
                data_in = new object[1];
                data_in[0] = "";
            }
            else
            { data_in = ((object[])pDataIN); }

            try
            {
                object[] data_out;
                int result = com.Generic(data_in, out data_out);
                pDataOUT = data_out;
                return result;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // No reconnect here: a lost connection is reported with the inactivity message,
                // the same as a timeout.
                throw new COMException(ex.GetType().FullName + MensajeInactividad);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + MensajeInactividad);
            }
            catch (System.Exception ex)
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
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // From here on, the type name and the message are separated by two spaces, unlike
                // in the AS_ methods.
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (System.Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (System.Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                // The cast is inside the try, so a non-array argument becomes a COMException that
                // carries the type name.
                object[] arrPrograma = ((object[])pArrPrograma);
                object[] data_out;
                com.BuscarPathProgramaArreglo(arrPrograma, pStParams, pStTipUsua, pStCodUsua, out data_out);
                pDataOUT = data_out;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (System.Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                // The input must be an object[]; any other type is reported through the general
                // catch.
                object[] data_in = ((object[])pDataIN);
                return com.GenerarRMT(data_in);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (System.Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                // Like GenerarRMT, this method only reports failures and never reconnects.
                object[] data_in = ((object[])pDataIN);
                com.AsignaEmpresa(data_in);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (System.Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] data_in = ((object[])pDataIN);
                object[] data_out;
                int result = com.EjecutarSQL(data_in, out data_out, out pStError);
                pDataOUT = data_out;
                return result;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // A lost connection or a timeout both rebuild the session and run the request once
                // more. pDataIN is cast again because the variable from the try is out of scope in
                // the catch.
                InicializaServer();
                object[] data_in = ((object[])pDataIN);
                object[] data_out;
                // Failures of this repeated call propagate without being turned into COMException.
                int result = com.EjecutarSQL(data_in, out data_out, out pStError);
                pDataOUT = data_out;
                return result;
            }
            catch (System.TimeoutException)
            {
                InicializaServer();
                object[] data_in = ((object[])pDataIN);
                object[] data_out;
                int result = com.EjecutarSQL(data_in, out data_out, out pStError);
                pDataOUT = data_out;
                return result;
            }
            catch (System.Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void Dispose()
        {
            // There is nothing to release when Set_Appserver was never called.
            if (this.com != null)
            {
                IClientChannel channel = (IClientChannel)this.com;
                // Abort the channel if the channel is faulted.
                if (channel.State == CommunicationState.Faulted)
                {
                    channel.Abort();
                }
                else
                {
                    // Close can fail on a lost connection or time out; the channel is then
                    // aborted so that it is released all the same.
                    try
                    {
                        channel.Close();
                    }
                    catch (CommunicationException)
                    {
                        channel.Abort();
                    }
                    catch (TimeoutException)
                    {
                        channel.Abort();
                    }
                }
            }
        }
    }

}
