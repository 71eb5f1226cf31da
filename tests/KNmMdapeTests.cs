/*
 * Checks KNmMdape end to end against the AppServer service, with xUnit building this class afresh
 * for each test. The constructor opens the host on a free loopback port, and Dispose disposes the
 * client and aborts the host. Most tests log in first through Set_Appserver and ProgramLogin,
 * since the service faults every other call in a session without a user. The rest check that
 * answers built from the inputs come back, that faults and client errors surface as COMException,
 * and what happens after the connection is lost.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KNmMdapeBD;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Drives a real KNmMdape, from Set_Appserver on, over net.tcp to the stand-in server hosted
    /// in this process on a free loopback port.
    /// </summary>
    public class KNmMdapeTests : IDisposable
    {
        const string Expired = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        int port;
        ServiceHost host;
        KNmMdape server = new KNmMdape();

        public KNmMdapeTests()
        {
            // Port 0 asks the OS for a free port; the listener is stopped so the host can bind
            // that same port.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            host = AppServer.Program.Open(port);
        }

        public void Dispose()
        {
            // DisposeClosesTheChannel has already disposed this client, so this can be a second
            // Dispose.
            server.Dispose();
            host.Abort();
        }

        /// <summary>
        /// Sets the address on each call, so any client, new or already used, can log in to this
        /// test's host; returns the login code.
        /// </summary>
        int Login(KNmMdape client, string user, out object dataOut, out string error)
        {
            client.Set_Appserver("localhost:" + port, "KNmMdapeWCF");
            return client.ProgramLogin(new object[] { user }, out dataOut, out error);
        }

        void Login(KNmMdape client)
        {
            object dataOut;
            string error;
            Assert.Equal(0, Login(client, "ana", out dataOut, out error));
        }

        [Fact]
        public void ProgramLoginReturnsTheServersCodeDataAndError()
        {
            object dataOut;
            string error;
            Assert.Equal(0, Login(server, "ana", out dataOut, out error));
            Assert.Equal(new object[] { "ana" }, dataOut);
            Assert.Equal("", error);

            // Same client again: an empty user is refused with 1 and the server's message.
            Assert.Equal(1, Login(server, "", out dataOut, out error));
            Assert.Equal("Usuario no informado", error);
        }

        [Fact]
        public void MidasReadsShapeTheirInputAndReturnTheAnswer()
        {
            Login(server);
            int recsOut;
            // The server's Params is an object[]; this single 5 reaches it as one item, so one
            // record "dsp|select|5" and RecsOut 1 come back.
            object param = 5;
            object ownerData = null;
            Assert.Equal("dsp|select|5", server.AS_GetRecords("dsp", -1, out recsOut, 0, "select", ref param, ref ownerData));
            Assert.Equal(1, recsOut);
            // The ref Params reads as an empty string afterwards, not the 5 sent.
            Assert.Equal("", param);
            param = DBNull.Value;
            // Both the null command text and the DBNull parameter print as empty fields.
            Assert.Equal("dsp||", server.AS_GetRecords("dsp", -1, out recsOut, 0, null, ref param, ref ownerData));

            Assert.Equal("dsp|", server.AS_DataRequest("dsp", DBNull.Value));
            // Only "dsp" was named since login, and the server keeps each name once.
            Assert.Equal("dsp", server.AS_GetProviderNames());
            ownerData = "owner";
            Assert.Equal("dsp|owner", server.AS_GetParams("dsp", ref ownerData));
            Assert.Equal("dsp|row|2", server.AS_RowRequest("dsp", "row", 2, ref ownerData));
        }

        [Fact]
        public void MidasWritesReachTheServer()
        {
            Login(server);
            int errorCount;
            object ownerData = null;
            // The server answers null and the client returns DBNull.Value, while OwnerData comes
            // back as the server's "dsp|delta|0".
            Assert.Equal(DBNull.Value, server.AS_ApplyUpdates("dsp", "delta", 0, out errorCount, ref ownerData));
            Assert.Equal(0, errorCount);
            Assert.Equal("dsp|delta|0", ownerData);

            object param = "x";
            server.AS_Execute("dsp", "update", ref param, ref ownerData);
            Assert.Equal("dsp|update|x", param);
        }

        [Fact]
        public void ServerCallsReturnTheAnswer()
        {
            Login(server);
            object dataOut;
            Assert.Equal(2, server.Generic(new object[] { "a", "b" }, out dataOut));
            Assert.Equal(new object[] { "a", "b" }, dataOut);
            // A DBNull payload reaches the server as one item and returns as { "" }, so the count
            // is 1.
            Assert.Equal(1, server.Generic(DBNull.Value, out dataOut));
            Assert.Equal(new object[] { "" }, dataOut);

            // Server and test share this process's clock, so a minute either way is ample.
            Assert.InRange(server.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            server.ActualizarSalidas("P01");
            server.BuscarPathProgramaArreglo(new object[] { "P01" }, "params", "A", "ana", out dataOut);
            Assert.Equal(new object[] { new object[] { "P01" }, "params", "A", "ana" }, dataOut);
            Assert.Equal(3, server.GenerarRMT(new object[] { 1, 2, 3 }));
            server.AsignaEmpresa(new object[] { "E01" });
        }

        [Fact]
        public void EjecutarSQLReturnsCodeDataAndError()
        {
            Login(server);
            object dataOut;
            string error;
            Assert.Equal(0, server.EjecutarSQL(new object[] { "select nombre from usuarios where codigo = :codigo", "ana" }, out dataOut, out error));
            Assert.Equal(new object[] { "select nombre from usuarios where codigo = :codigo", "ana" }, dataOut);
            Assert.Equal("", error);
        }

        [Fact]
        public void DisposeClosesTheChannel()
        {
            Login(server);
            server.Dispose();
            // After Dispose a call fails with a COMException whose message names
            // ObjectDisposedException.
            Assert.Contains("ObjectDisposedException", Assert.Throws<COMException>(() => server.BuscarFechaServidor()).Message);
        }

        [Fact]
        public void ServerFaultsReachTheCallerWithTheirMessage()
        {
            // The address is set but there is no login, so the new session has no user and each
            // call below faults.
            server.Set_Appserver("localhost:" + port, "KNmMdapeWCF");
            int count;
            object value = "x";
            object dataOut;
            string error;
            // Every operation but ProgramLogin, fourteen in all, each of them checked by the
            // server.
            Action[] calls =
            {
                () => server.AS_ApplyUpdates("dsp", "delta", 0, out count, ref value),
                () => server.AS_GetRecords("dsp", -1, out count, 0, "select", ref value, ref value),
                () => server.AS_DataRequest("dsp", DBNull.Value),
                () => server.AS_GetProviderNames(),
                () => server.AS_GetParams("dsp", ref value),
                () => server.AS_RowRequest("dsp", "row", 1, ref value),
                () => server.AS_Execute("dsp", "update", ref value, ref value),
                () => server.Generic(DBNull.Value, out dataOut),
                () => server.BuscarFechaServidor(),
                () => server.ActualizarSalidas("P01"),
                () => server.BuscarPathProgramaArreglo(new object[] { "P01" }, "", "", "", out dataOut),
                () => server.GenerarRMT(new object[] { 1 }),
                () => server.AsignaEmpresa(new object[] { "E01" }),
                () => server.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error),
            };
            foreach (Action call in calls)
            {
                // The fault's reason becomes the COMException's whole message.
                Assert.Equal("Debe ingresar antes de llamar al servidor", Assert.Throws<COMException>(call).Message);
            }
        }

        /// <summary>
        /// Under Mono, the first call over a lost net.tcp connection fails with TimeoutException,
        /// so each client here makes one call after the host is closed and opened again.
        /// </summary>
        [Fact]
        public void LostConnectionIsRetriedOrReported()
        {
            Login(server);
            KNmMdape generic = new KNmMdape();
            Login(generic);
            KNmMdape execute = new KNmMdape();
            Login(execute);
            KNmMdape login = new KNmMdape();
            Login(login);
            // Abort and reopen on the same port: the clients' connections are lost and the new
            // host's sessions start with no user.
            host.Abort();
            host = AppServer.Program.Open(port);

            int recsOut;
            object value = "x";
            // This read still succeeds, so it reaches the new host on a session that is logged in
            // again.
            Assert.Equal("dsp|select|x", server.AS_GetRecords("dsp", -1, out recsOut, 0, "select", ref value, ref value));
            object dataOut;
            // Generic instead reports the expired-session message.
            Assert.Contains(Expired, Assert.Throws<COMException>(() => generic.Generic(DBNull.Value, out dataOut)).Message);
            Assert.Throws<COMException>(() => execute.AS_Execute("dsp", "update", ref value, ref value));
            string error;
            // ProgramLogin reports the loss as code 1 with 0 in the data out and an error text,
            // not as an exception.
            Assert.Equal(1, login.ProgramLogin(new object[] { "ana" }, out dataOut, out error));
            Assert.Equal(0, dataOut);
            Assert.NotEmpty(error);
            generic.Dispose();
            execute.Dispose();
            login.Dispose();
        }

        [Fact]
        public void CallBeforeSetAppserverReportsNullReference()
        {
            object dataOut;
            // Before any Set_Appserver, a call fails with a COMException naming
            // NullReferenceException.
            Assert.Contains("System.NullReferenceException", Assert.Throws<COMException>(() => server.Generic(DBNull.Value, out dataOut)).Message);
        }
    }
}
