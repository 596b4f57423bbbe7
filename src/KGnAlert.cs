/*
 * Exposes a COM-creatable object that forwards each call to a session-based WCF service through
 * the channel held in com. Along the way it reshapes COM-style arguments (DBNull, single values,
 * object arrays) into the arrays the contract expects and turns WCF failures into COMException.
 * Set_Appserver must run first: it creates the channel and stores the server and port.
 * ProgramLogin stores the login input, so InicializaServer can later rebuild the channel and log
 * in again. Some methods use that to retry the call once after a communication error, and in some
 * cases after a timeout; the rest report the failure, often with the inactivity message.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using Microsoft.Win32;
using KGnAlertBD.ServiceReference;
using KactusDiscovery;

namespace KGnAlertBD
{
    /// <summary>
    /// AutoDual publishes every public method to COM clients through a dual interface, and the
    /// ProgId lets them create the object by name; the Guid keeps the COM class identity stable
    /// across builds.
    /// </summary>
    [Guid("54CC4D4D-BC9A-4F20-8682-3123BFE71AD9"),
   ComVisible(true),
   ClassInterface(ClassInterfaceType.AutoDual),
   ProgId("KGnAlertBD.KGnAlert")]

    public class KGnAlert : IKGnAlert, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Channel to the service, created by Set_Appserver and replaced on each reconnection; it
        /// is null until then, so any method called first fails when it is dereferenced and reports
        /// that through its generic catch.
        /// </summary>
        private KGnAlertBD.ServiceReference.IKGnAlertWCF com;
        /// <summary>
        /// Inactivity-timeout text that is shown instead of the exception's own message when a
        /// communication or timeout failure is reported without a retry.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        //Si ocurre falla de conectividad se recupera nuevamente el canal de comunicación
        //se reconecta y ejecuta con los datos de la varable global.
        #region "Conectar con el servidor, Enviar Mensaje al servidor"
        private object g_data_in;
        /// <summary>
        /// Login outputs from the replayed login; only InicializaServer writes them.
        /// </summary>
        private object g_data_out;
        /// <summary>
        /// Error text from the last replayed login, used as the COMException message when that
        /// login returns 1.
        /// </summary>
        private string g_Txterror;
        /// <summary>
        /// Server and port from the last Set_Appserver call, kept so InicializaServer can open an
        /// identical channel.
        /// </summary>
        private string g_servidor;
        private string g_puerto;
        
        /// <summary>
        /// Recovery step run inside catch blocks: it opens a fresh channel, then replays the stored
        /// login on it before the caller repeats its request. The contract requires sessions, so
        /// the new channel starts a new session and needs the login first. If the login returns 1,
        /// recovery stops with a COMException carrying the server's error text.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_servidor, g_puerto);
            // ProgramLogin turns communication and timeout failures into a return of 1, so a
            // failed reconnection also ends up here as a COMException.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new COMException(g_Txterror);
        }
        #endregion
        #region "Estructura normal de todos los métodos que se conectan con el servidor"
        /// <summary>
        /// Stores the arguments before building the channel, so a later InicializaServer reuses
        /// exactly these values.
        /// </summary>
        public void Set_Appserver(string servidor, string puerto)
        {
            g_servidor = servidor;          
            g_puerto = puerto;
            com = new ServiceWrapper<IKGnAlertWCF>(servidor, puerto).Channel;
        }
        #region IKGnAlertWCF Members
        
        /// <summary>
        /// Failure handling shared by the retrying methods: FaultException is passed on with only
        /// its message; communication errors and timeouts trigger one reconnection and one repeat;
        /// anything else becomes a COMException whose text is the exception type name directly
        /// followed by its message.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {

            try
            {
                object delta = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result is handed back as DBNull.Value, so the COM caller gets a DBNull
                // instead of a null reference.
                if (delta == null) return System.DBNull.Value;
                else return delta;
            }
            catch (FaultException exr)
            {
                throw new COMException(exr.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                // The repeat runs inside the catch clause, so if it fails again the sibling catch
                // clauses do not see that exception; it reaches the caller as thrown.
                object delta = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (delta == null) return System.DBNull.Value;
                else return delta;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object delta = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (delta == null) return System.DBNull.Value;
                else return delta;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Normalizes arguments before calling the service: a null CommandText becomes "", and
        /// Params is sent as an object array. An array is passed as it is, and any other value is
        /// wrapped in a one-element array. For example, DBNull becomes "" and then [""], and 5
        /// becomes [5].
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if ( CommandText == null) CommandText = "";
            if (Params is DBNull) Params = "";
            object[] arrParams;

            if (Params is object[] && !(Params is DBNull))
            {
                arrParams = (object[])Params;
            }
            else
            {
                arrParams = new object[1];
                arrParams[0] = Params;
            }
            try
            {
                var obj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arrParams, ref OwnerData);
                // The caller's Params is reset to "" after each successful call, and whatever the
                // service wrote back into arrParams is not copied into it.
                Params = "";
                return obj;
            }
            catch (FaultException exr)
            {
                throw new COMException(exr.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                var obj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arrParams, ref OwnerData);
                Params = "";
                return obj;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                var obj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arrParams, ref OwnerData);
                Params = "";
                return obj;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Data must be DBNull or an object array. The cast happens before the try, so any other
        /// value raises InvalidCastException without being wrapped. DBNull is sent as the
        /// one-element array [""].
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] arrParams;
            if (Data is DBNull == false)
                arrParams = (object[])Data;
            else
            {
                arrParams = new object[1];
                arrParams[0] = "";
            }
            try
            {

                return com.AS_DataRequest(ProviderName, arrParams);
            }
            catch (FaultException exr)
            {
                throw new COMException(exr.Message);
            }
            catch (CommunicationException)
            {
                // Only communication errors get a reconnection here; a timeout is reported at once
                // with the type name and the inactivity message.
                InicializaServer();

                return com.AS_DataRequest(ProviderName, arrParams);
            }
            catch (TimeoutException exr)
            {
                throw new COMException(exr.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Takes no arguments; it follows the same pattern as AS_DataRequest: retry after a
        /// communication error, inactivity message on a timeout.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException exr)
            {
                throw new COMException(exr.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();

                return com.AS_GetProviderNames();
            }
            catch (TimeoutException exr)
            {
                throw new COMException(exr.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// OwnerData is passed by reference, and the retry after reconnection sends whatever value
        /// it holds at that point.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException exr)
            {
                throw new COMException(exr.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();

                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException exr)
            {
                throw new COMException(exr.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Row and OwnerData go to the service unchanged. Recovery works as in AS_GetParams.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException exr)
            {
                throw new COMException(exr.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException exr)
            {
                throw new COMException(exr.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Never reconnects: every failure becomes a COMException. Communication errors keep their
        /// own message here, and timeouts get the inactivity message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {

                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException exr)
            {

                throw new COMException(exr.Message);
            }
            catch (CommunicationException exr)
            {

                throw new COMException(exr.Message);
            }
            catch (TimeoutException exr)
            {
                throw new COMException(exr.GetType().FullName + Message);

            }
            catch (Exception ex)
            {

                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Stores the input before the call, so InicializaServer can replay this login even after
        /// the first attempt fails. p_data_in must be an object array or null. Communication and
        /// timeout failures do not throw; they return 1, set p_data_out to the boxed integer 0 and
        /// put the exception text in p_txtError. InicializaServer relies on that return value.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            g_data_in = p_data_in;
            try
            {
                object[] arrDataOUT;
                int P_Return = com.ProgramLogin((object[])p_data_in, out arrDataOUT, out p_txtError);
                p_data_out = arrDataOUT;
                return P_Return;
            }
            catch (FaultException exr)
            {
                throw new COMException(exr.Message);
            }
            catch (CommunicationException exr)
            {
                p_data_out = 0;
                p_txtError = exr.Message;
                return 1;
            }
            catch (TimeoutException exr)
            {
                p_data_out = 0;
                p_txtError = exr.Message;
                return 1;
            }
            catch (Exception ex)
            {

                // Unlike most methods, this wrap keeps only the message, without the exception
                // type name.
                throw new COMException(ex.Message);
            }
        }

        /// <summary>
        /// DBNull input is sent as the one-element array [""]; any other value must be an object
        /// array, since the cast runs before the try. Failures are never retried: communication
        /// errors and timeouts both report the inactivity message.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] arrDataIN;
            if (pDataIN is DBNull)
            {
                arrDataIN = new object[1];
                arrDataIN[0] = "";
            }
            else
                arrDataIN = (object[])pDataIN;

            try
            {
                object[] arrDataOUT;
                int P_Return = com.Generic(arrDataIN, out arrDataOUT);
                pDataOUT = arrDataOUT;
                return P_Return;
            }
            catch (FaultException exr)
            {
                throw new COMException(exr.Message);
            }
            catch (CommunicationException exr)
            {
                throw new COMException(exr.GetType().FullName + Message);
            }
            catch (TimeoutException exr)
            {
                throw new COMException(exr.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Returns the server's date and time. Non-fault failures are reported with two spaces
        /// between the type name and the message, as in every method that follows.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException exr)
            {
                throw new COMException(exr.Message);
            }
            catch (CommunicationException exr)
            {
                throw new COMException(exr.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException exr)
            {
                throw new COMException(exr.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Sends the program code to the service once; there is no retry, and any failure is raised
        /// as a COMException.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException exr)
            {
                throw new COMException(exr.Message);
            }
            catch (CommunicationException exr)
            {
                throw new COMException(exr.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException exr)
            {
                throw new COMException(exr.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// pArrPrograma is cast inside the try, so a non-array argument is reported as a
        /// COMException naming InvalidCastException. pDataOUT is set only when the call succeeds.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] arrDataOUT;
                com.BuscarPathProgramaArreglo((object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out arrDataOUT);

                pDataOUT = arrDataOUT;
            }
            catch (FaultException exr)
            {
                throw new COMException(exr.Message);
            }
            catch (CommunicationException exr)
            {
                throw new COMException(exr.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException exr)
            {
                throw new COMException(exr.GetType().FullName + "  " + Message);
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
                // The service's integer result is returned unchanged; pDataIN must be an object
                // array or null.
                return com.GenerarRMT((object[])pDataIN);
            }
            catch (FaultException exr)
            {
                throw new COMException(exr.Message);
            }
            catch (CommunicationException exr)
            {
                throw new COMException(exr.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException exr)
            {
                throw new COMException(exr.GetType().FullName + "  " + Message);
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
                // The cast and the call share one try, so a bad argument and a service failure
                // both come back as COMException.
                com.AsignaEmpresa((object[])pDataIN);

            }
            catch (FaultException exr)
            {
                throw new COMException(exr.Message);
            }
            catch (CommunicationException exr)
            {
                throw new COMException(exr.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException exr)
            {
                throw new COMException(exr.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Retries once after either a communication error or a timeout. pDataIN is cast again on
        /// the retry, and pDataOUT and pStError come only from the attempt that succeeds.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] arrDataOUT;
                int P_Return = com.EjecutarSQL((object[])pDataIN, out arrDataOUT, out pStError);
                pDataOUT = arrDataOUT;
                return P_Return;
            }
            catch (FaultException exr)
            {
                throw new COMException(exr.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object[] arrDataOUT;
                int P_Return = com.EjecutarSQL((object[])pDataIN, out arrDataOUT, out pStError);
                pDataOUT = arrDataOUT;
                return P_Return;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object[] arrDataOUT;
                int P_Return = com.EjecutarSQL((object[])pDataIN, out arrDataOUT, out pStError);
                pDataOUT = arrDataOUT;
                return P_Return;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        #endregion

        #region "Funciones que manejan la comunicación cliente servidor transparante al usuario"
        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }
        #endregion
        #region IDisposable Members

        /// <summary>
        /// A channel in the Faulted state cannot be closed normally, so it is aborted; any other
        /// channel is closed. The null check covers an object that never had Set_Appserver called
        /// on it.
        /// </summary>
        public void Dispose()
        {
            if (this.com != null)
            {
                if (((IClientChannel)this.com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)this.com).Abort();
                }
                else
                {
                    ((IClientChannel)this.com).Close();
                }
            }
        }

        #endregion

        #endregion

    }
}
