// Stand-in for the application server, which is not rebuilt here: it hosts IKNmMdapeWCF on
// net.tcp, one instance a session, with no providers and no database behind it. Each answer is
// made from what the call brings, so that a caller sees its input cross the channel. Under Mono
// an object[] in a part declared object fails to serialize (the operations' ServiceKnownType is
// not applied), so the answers declared object are strings.
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using KNmMdapeBD.ServiceReference;

namespace AppServer
{
    /// <summary>
    /// One instance a session; every call but ProgramLogin needs a successful login in the same
    /// session. Mono sends a FaultException's reason to the caller only with
    /// IncludeExceptionDetailInFaults.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class AppServerService : IKNmMdapeWCF
    {
        string user;
        List<string> providers = new List<string>();

        /// <summary>
        /// Answers a caller that has not logged in with a fault, and notes the provider named.
        /// </summary>
        void Check(string ProviderName)
        {
            if (user == null)
            {
                throw new FaultException("Debe ingresar antes de llamar al servidor");
            }
            if (ProviderName != null && !providers.Contains(ProviderName))
            {
                providers.Add(ProviderName);
            }
        }

        static string Text(params object[] items)
        {
            return string.Join("|", items);
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Check(ProviderName);
            ErrorCount = 0;
            OwnerData = Text(ProviderName, Delta, MaxErrors);
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Check(ProviderName);
            string[] records = new string[Params.Length];
            for (int i = 0; i < Params.Length; i++)
            {
                records[i] = Text(ProviderName, CommandText, Params[i]);
            }
            RecsOut = records.Length;
            return string.Join(";", records);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Check(ProviderName);
            return Text(ProviderName, string.Join(",", Data));
        }

        /// <summary>
        /// The providers named in this session.
        /// </summary>
        public object AS_GetProviderNames()
        {
            Check(null);
            return string.Join(",", providers);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Check(ProviderName);
            return Text(ProviderName, OwnerData);
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Check(ProviderName);
            return Text(ProviderName, Row, RequestType);
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Check(ProviderName);
            Params = Text(ProviderName, CommandText, Params);
        }

        /// <summary>
        /// The first item of the payload is the user: an empty one is refused with 1, any other
        /// is kept for the session and comes back in the data out with 0.
        /// </summary>
        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string name = pDataIN != null && pDataIN.Length > 0 ? Convert.ToString(pDataIN[0]) : "";
            if (name == "")
            {
                pDataOUT = null;
                pStError = "Usuario no informado";
                return 1;
            }
            user = name;
            pDataOUT = new object[] { user };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Check(null);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Check(null);
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Check(null);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Check(null);
            pDataOUT = new object[] { pArrPrograma, pStParams, pStTipUsua, pStCodUsua };
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Check(null);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Check(null);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Check(null);
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }
    }

    public static class Program
    {
        /// <summary>
        /// Opens the service at net.tcp://localhost:{port}/KNmMdapeWCF.
        /// </summary>
        public static ServiceHost Open(int port)
        {
            ServiceHost host = new ServiceHost(typeof(AppServerService));
            host.AddServiceEndpoint(typeof(IKNmMdapeWCF), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + port + "/KNmMdapeWCF");
            host.Open();
            return host;
        }

        static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8523;
            ServiceHost host = Open(port);
            Console.WriteLine("AppServer listening on " + host.Description.Endpoints[0].Address + "; Enter stops it");
            if (Console.ReadLine() == null)
            {
                Thread.Sleep(Timeout.Infinite);
            }
            host.Close();
        }
    }
}
