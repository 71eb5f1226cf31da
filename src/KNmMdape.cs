/*
 * Gives COM clients an object that forwards each call to a remote service session through the
 * channel that Set_Appserver builds, so Set_Appserver must run before any other member.
 * ProgramLogin remembers its input, and InicializaServer replays that input with the saved
 * connection arguments to build a new channel and log in again. The AS_ members and EjecutarSQL do
 * that and repeat the call once when the connection drops, and some of them also after a timeout.
 * The other members report such failures as an expired session. Inside the forwarding methods' try
 * blocks, other errors become COMException, except that ProgramLogin reports a lost connection or
 * a timeout as result 1.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using KactusDiscovery;
using KNmMdapeBD.ServiceReference;

namespace KNmMdapeBD
{
	/// <summary>
	/// Registered for COM with a fixed GUID, a dual class interface and a ProgId, so late-bound
	/// clients can create it by that ProgId.
	/// </summary>
	[Guid("B22B8F03-D66A-4B27-8A95-6850546347E5")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [ProgId("KNmMdapeBD.KNmMdape")]
	public class KNmMdape : IKNmMdape, Midas.IAppServer, IDisposable
	{
        /// <summary>
        /// Reported to the COM caller, prefixed with the exception's type name, when a call that is
        /// not retried times out or loses its connection.
        /// </summary>
        String SessionExpiredMessage = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

		/// <summary>
		/// Service channel, null until Set_Appserver runs, so an earlier call fails inside its try
		/// with NullReferenceException and reaches the caller as a COMException, mostly with that
		/// type name in its text.
		/// </summary>
		IKNmMdapeWCF com;
        /// <summary>
        /// Login input saved by ProgramLogin and replayed by InicializaServer; g_data_out and
        /// g_Txterror only receive the replayed login's outputs.
        /// </summary>
        object g_data_in;
        object g_data_out;
        string g_Txterror;

        /// <summary>
        /// Connection arguments saved by Set_Appserver so InicializaServer can build the same
        /// channel again.
        /// </summary>
        string g_server;
        string g_service;

        /// <summary>
        /// Rebuilds the channel from the saved connection arguments and repeats the saved login. A
        /// login result of 1 is turned into a COMException carrying the login's error text. Runs
        /// outside any try, so a failure here escapes the caller's catch blocks unwrapped.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_server, g_service);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }

        #region Midas.IAppServer Members
        /// <summary>
        /// Forwards an update to the service; a lost connection or a timeout triggers one re-login
        /// and one repeat, and a null result, first or repeated, reaches COM as DBNull.
        /// </summary>
        public object AS_ApplyUpdates(System.String ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
		{
			try
			{
				object Result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
				if (Result == null) //Convierte el [null] en blanco [DBNull]
				{
					return System.DBNull.Value;
				}
				return Result;
			}
			catch (FaultException ex)
			{
				// FaultException derives from CommunicationException, so this catch has to come
				// before that one; a service fault is therefore reported with its message and
				// never triggers a reconnect.
				throw new COMException(ex.Message);
			}
            catch (CommunicationException cex)
            {
                // The repeated call sits in the catch block, so if it fails as well, its exception
                // leaves this method as thrown, without the COMException wrapping below.
                InicializaServer();
                object Result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (Result == null) //Convierte el [null] en blanco [DBNull]
                {
                    return System.DBNull.Value;
                }
                return Result;
            }
            catch (TimeoutException tex)
            {
                // Unlike most AS_ members, a timeout here is retried too, as in AS_GetRecords and
                // EjecutarSQL.
                InicializaServer();
                object Result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (Result == null) //Convierte el [null] en blanco [DBNull]
                {
                    return System.DBNull.Value;
                }
                return Result;
            }
            catch (Exception Exp)
			{
				throw new COMException(Exp.GetType().FullName + Exp.Message);
			}

        }

        public object AS_GetRecords(System.String ProviderName, int Count, out int RecsOut, int Options, System.String CommandText, ref object Params, ref object OwnerData)
		{
            // Normalizes COM inputs before the call: a null command becomes an empty string, and
            // DBNull parameters become an empty string that the next step wraps into a one-element
            // array.
            if (CommandText == null)
                CommandText = "";
            if (Params is DBNull)
                Params = "";
            // The contract takes an object[], so an array is passed through and any other value is
            // wrapped; for example, Params = 5 gives {5} and DBNull gives {""}.
            object[] Params1;
            if (Params is object[] && !(Params is DBNull))
                Params1 = (object[])Params;
            else
            {
                Params1 = new object[1];
                Params1[0] = Params;
            }
			try
			{
				object xResult = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Params1, ref OwnerData);
                // Whatever the service writes back into Params1 is dropped; after a successful
                // call, first or repeated, the caller's Params comes back as an empty string.
                Params = "";
				return xResult;
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
            catch (CommunicationException cex)
            {
                InicializaServer();
                object xResult = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Params1, ref OwnerData);
                Params = "";
                return xResult;
            }
            catch (TimeoutException tex)
            {
                InicializaServer();
                object xResult = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Params1, ref OwnerData);
                Params = "";
                return xResult;
            }
            catch (Exception Exp)
			{
				throw new COMException(Exp.GetType().FullName + Exp.Message);
			}
        }
        /// <summary>
        /// Wraps DBNull as {""}; any other value must be an object[], and the cast sits outside the
        /// try, so a non-array input throws InvalidCastException to the caller without COMException
        /// wrapping.
        /// </summary>
        public object AS_DataRequest(System.String ProviderName, object Data)
		{
            object[] Params;
            if (Data is DBNull)
            {
                Params = new object[1];
                Params[0] = "";
            }
            else
                Params= (object[])Data;
			try
			{
				return com.AS_DataRequest(ProviderName, Params);
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
            catch (CommunicationException cex)
            {
                // Only a lost connection is retried here; a timeout is reported as an expired
                // session, as in AS_GetProviderNames, AS_GetParams and AS_RowRequest.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, Params);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + SessionExpiredMessage); 
            }
            catch (Exception Exp)
			{
				throw new COMException(Exp.GetType().FullName + Exp.Message);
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
            catch (CommunicationException cex)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + SessionExpiredMessage); 
            }
            catch (Exception Exp)
			{
				throw new COMException(Exp.GetType().FullName + Exp.Message);
			}
		}

		public object AS_GetParams(System.String ProviderName, ref object OwnerData)
		{
			try
			{
				return com.AS_GetParams(ProviderName, ref OwnerData);
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
            catch (CommunicationException cex)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + SessionExpiredMessage); 
            }
            catch (Exception Exp)
			{
				throw new COMException(Exp.GetType().FullName + Exp.Message);
			}
		}

		public object AS_RowRequest(System.String ProviderName, object Row, int RequestType, ref object OwnerData)
		{
			try
			{
				return com.AS_RowRequest(ProviderName,Row, RequestType, ref OwnerData);
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
            catch (CommunicationException cex)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName,Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + SessionExpiredMessage); 
            }
            catch (Exception Exp)
			{
				throw new COMException(Exp.GetType().FullName + Exp.Message);
			}
		}

		/// <summary>
		/// Never reconnects: a lost connection is reported with its own message and a timeout as an
		/// expired session.
		/// </summary>
		public void AS_Execute(System.String ProviderName, System.String CommandText, ref object Params, ref object OwnerData)
		{
			try
			{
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
                throw new COMException(ex.GetType().FullName + SessionExpiredMessage); 
			}
			catch (Exception Exp)
			{
				throw new COMException(Exp.GetType().FullName + Exp.Message);
			}
		}
		#endregion

		/// <summary>
		/// Saves the arguments so InicializaServer can rebuild the channel later, aborts any
		/// previous channel, which may be faulted, then replaces com with a new channel.
		/// </summary>
		public void Set_Appserver(string valueA, string valueB)
		{
            g_server = valueA;
            g_service = valueB;
            if (com != null)
            {
                ((IClientChannel)com).Abort();
            }
			com = new ServiceWrapper<IKNmMdapeWCF>(valueA, valueB).Channel;
		}
		
		private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

		/// <summary>
		/// Close on a faulted channel throws, so a faulted channel is aborted and any other is
		/// closed.
		/// </summary>
		public void Dispose()
		{
			if (com != null)
			{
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
        /// <summary>
        /// Forwards the login and returns the service's result; InicializaServer treats 1 as a
        /// failed login and throws.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Saved before the cast, so InicializaServer replays the last input passed in,
                // even when that login failed.
                g_data_in = p_data_in;
                // A non-array input throws InvalidCastException, which the last catch turns into a
                // COMException carrying only the message and no type name.
                object[] Programa = (object[])p_data_in;
                object[] data_out;
                int liRes = com.ProgramLogin(Programa, out data_out, out p_txtError);
                p_data_out = data_out;
                return liRes;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // A lost connection or timeout returns 1 with the exception text instead of
                // throwing, so InicializaServer and the client treat it as a failed login.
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
            catch (Exception Exp)
            {
                throw new COMException(Exp.Message);
            }
        }
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] Programa;
            // DBNull input becomes {""}; any other value is cast outside the try, so a non-array
            // throws InvalidCastException without COMException wrapping.
            if (pDataIN is DBNull)
            {
                Programa = new object[1];
                Programa[0] = "";
            }
            else
                Programa = (object[])pDataIN;
            try
            {
                object[] data_out;
                int liRes = com.Generic(Programa, out data_out);
                pDataOUT = data_out;
                return liRes;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException cex)
            {
                // No reconnect: a lost connection and a timeout both report the expired-session
                // text, unlike EjecutarSQL, which logs in again and repeats.
                throw new COMException(cex.GetType().FullName + SessionExpiredMessage);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + SessionExpiredMessage);
            }
            catch (Exception Exp)
            {
                throw new COMException(Exp.GetType().FullName + Exp.Message);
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
            catch (CommunicationException cex)
            {
                // From here on, messages put two spaces between the type name and the text, unlike
                // the AS_ members and Generic.
                throw new COMException(cex.GetType().FullName + "  " + SessionExpiredMessage);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + SessionExpiredMessage);
            }
            catch (Exception Exp)
            {
                throw new COMException(Exp.GetType().FullName + "  " + Exp.Message);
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
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + SessionExpiredMessage);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + SessionExpiredMessage);
            }
            catch (Exception Exp)
            {
                throw new COMException(Exp.GetType().FullName + "  " + Exp.Message);
            }
        }
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                // The cast is inside the try, so a non-array argument reaches the caller as a
                // COMException naming InvalidCastException; GenerarRMT and AsignaEmpresa behave
                // the same way.
                object[] Programa = (object[])pArrPrograma;
                object[] data_out;
                com.BuscarPathProgramaArreglo(Programa, pStParams, pStTipUsua, pStCodUsua, out data_out);
                pDataOUT = data_out;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + SessionExpiredMessage);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + SessionExpiredMessage);
            }
            catch (Exception Exp)
            {
                throw new COMException(Exp.GetType().FullName + "  " + Exp.Message);
            }
        }
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] Programa = (object[])pDataIN;
                return com.GenerarRMT(Programa);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + SessionExpiredMessage);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + SessionExpiredMessage);
            }
            catch (Exception Exp)
            {
                throw new COMException(Exp.GetType().FullName + "  " + Exp.Message);
            }
        }
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] Programa = (object[])pDataIN;
                com.AsignaEmpresa(Programa);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + SessionExpiredMessage);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + SessionExpiredMessage);
            }
            catch (Exception Exp)
            {
                throw new COMException(Exp.GetType().FullName + "  " + Exp.Message);
            }
        }
        /// <summary>
        /// Runs the request on the service and returns its result with output data and error text;
        /// a lost connection or a timeout triggers one re-login and one repeat.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] Programa = (object[])pDataIN;
                object[] data_out;
                int liRes = com.EjecutarSQL(Programa, out data_out, out pStError);
                pDataOUT = data_out;
                return liRes;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // If the replayed login returns 1, InicializaServer's COMException leaves here
                // before any repeat is attempted.
                InicializaServer();
                // The input is cast again because the first cast's variable belongs to the try
                // block; the outputs come only from the repeated call.
                object[] Programa = (object[])pDataIN;
                object[] data_out;
                int liRes = com.EjecutarSQL(Programa, out data_out, out pStError);
                pDataOUT = data_out;
                return liRes;
            }
            catch (TimeoutException ex)
            {
                InicializaServer();
                object[] Programa = (object[])pDataIN;
                object[] data_out;
                int liRes = com.EjecutarSQL(Programa, out data_out, out pStError);
                pDataOUT = data_out;
                return liRes;
            }
            catch (Exception Exp)
            {
                throw new COMException(Exp.GetType().FullName + "  " + Exp.Message);
            }
        }
    }
}
