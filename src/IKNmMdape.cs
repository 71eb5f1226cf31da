/*
 * Declares the COM-visible contract, with a fixed GUID, that KNmMdape implements: connection
 * setup, login, and data and program operations that it forwards to a remote service.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace KNmMdapeBD
{
    [Guid("469FA6E7-DFD6-466F-B96A-CFCBFF17EF3B")]
    [ComVisible(true)]
    public interface IKNmMdape
    {
        /// <summary>
        /// Creates the connection that every other member uses, so it has to be called first.
        /// </summary>
        void Set_Appserver(string valueA, string valueB);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}
