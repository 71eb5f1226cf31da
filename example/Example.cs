/*
 * Logs in to the application server at the host:port and service in the first two arguments, as
 * the user in the third, and prints the code and data out. On code 1 it prints the error, disposes
 * the client and stops. Otherwise it reads that user's records, the server's date and an SQL
 * answer, printing each, then disposes the client.
 */
using System;
using KNmMdapeBD;

namespace Example
{
    /// <summary>
    /// Does the COM client's part: Example.exe server service user, e.g.
    /// Example.exe localhost:8523 KNmMdapeWCF ana.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Prints nested arrays in braces: new object[] { "ana", new object[] { 1 } } gives "{ ana,
        /// { 1 } }"; any value that is not an array goes through Convert.ToString.
        /// </summary>
        static string Show(object value)
        {
            object[] items = value as object[];
            if (items == null)
            {
                return Convert.ToString(value);
            }
            return "{ " + string.Join(", ", Array.ConvertAll(items, Show)) + " }";
        }

        static void Main(string[] args)
        {
            KNmMdape server = new KNmMdape();
            server.Set_Appserver(args[0], args[1]);
            object dataOut;
            string error;
            int login = server.ProgramLogin(new object[] { args[2] }, out dataOut, out error);
            Console.WriteLine("ProgramLogin: " + login + " " + Show(dataOut));
            if (login == 1)
            {
                Console.WriteLine("Error: " + error);
                server.Dispose();
                return;
            }

            int recsOut;
            object param = args[2];
            object ownerData = null;
            object records = server.AS_GetRecords("dspUsuarios", -1, out recsOut, 0, "select * from usuarios where codigo = :codigo", ref param, ref ownerData);
            Console.WriteLine("AS_GetRecords: " + recsOut + " " + Show(records));

            Console.WriteLine("BuscarFechaServidor: " + server.BuscarFechaServidor());

            int code = server.EjecutarSQL(new object[] { "select nombre from usuarios where codigo = :codigo", args[2] }, out dataOut, out error);
            Console.WriteLine("EjecutarSQL: " + code + " " + Show(dataOut) + " " + error);
            server.Dispose();
        }
    }
}
