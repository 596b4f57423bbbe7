using System;
using System.Runtime.InteropServices;

namespace KGnAlertBD
{
    /// <summary>
    /// The Guid is the interface ID that COM clients bind to, so changing it breaks clients built
    /// against it.
    /// </summary>
    [Guid("1DB8DA3A-41E5-4D11-B058-5AA2B378297A"),
	ComVisible(true)]
    public interface IKGnAlert
    {
        /// <summary>
        /// Must run before any other member, because it creates the channel that the others use.
        /// </summary>
        void Set_Appserver(string servidor, string puerto);

        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);//inicia programa
        int Generic(object pDataIN, out object pDataOUT);//ProcedimientoGenericoOBJ
        DateTime BuscarFechaServidor();//Función para buscar la fecha desde el vervidor
        void ActualizarSalidas(string pStCodProg);//Función para cierre de pantalla
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);//Función para llamar a un trans
        int GenerarRMT(object pDataIN);//Funcion para crear RMT
        void AsignaEmpresa(object pDataIN);//Asigna Empresa
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);//EjecutaSQL
      
    }
}
