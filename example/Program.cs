// Hace la parte del cliente Delphi MIDAS: crea KGnAlert (lo que da el ProgId KGnAlertBD.KGnAlert),
// se conecta, inicia sesión y llama una vez cada operación de IKGnAlert e IAppServer.
// Uso: Example.exe SERVIDOR PUERTO USUARIO
using System;
using System.Linq;
using System.Text;
using KGnAlertBD;

namespace Example
{
    public static class Program
    {
        /// <summary>
        /// Takes the server name, port and user from args[0], args[1] and args[2]. With fewer than
        /// three arguments it throws IndexOutOfRangeException before any call is sent.
        /// </summary>
        public static int Main(string[] args)
        {
            var alerta = new KGnAlert();
            alerta.Set_Appserver(args[0], args[1]);
            object salida;
            string error;
            // The user name is sent as the only element of the login array. A result of 1 is
            // treated as a rejected login and becomes the exit code, so no later call runs.
            int resultado = alerta.ProgramLogin(new object[] { args[2] }, out salida, out error);
            Console.WriteLine("ProgramLogin: {0} {1} {2}", resultado, Texto(salida), error);
            if (resultado == 1)
                return 1;

            // owner stays null and is passed by reference to every AS_ call that takes OwnerData,
            // so any value written back is carried into the next call.
            object owner = null;
            // The package is typed as object because the AS_ calls take their data that way. The
            // same bytes go to AS_ApplyUpdates and later to AS_RowRequest.
            object paquete = Encoding.UTF8.GetBytes("paquete de datos");
            int errores, registros;
            Console.WriteLine("AS_ApplyUpdates: {0}, errores {1}", Texto(alerta.AS_ApplyUpdates("Empleados", paquete, 0, out errores, ref owner)), errores);
            // AS_GetRecords is called with DBNull.Value as Params, a null CommandText and a Count
            // of -1.
            object parametros = DBNull.Value;
            Console.WriteLine("AS_GetRecords: {0}, registros {1}", Texto(alerta.AS_GetRecords("Empleados", -1, out registros, 0, null, ref parametros, ref owner)), registros);
            Console.WriteLine("AS_GetProviderNames: " + Texto(alerta.AS_GetProviderNames()));
            Console.WriteLine("AS_GetParams: " + Texto(alerta.AS_GetParams("Empleados", ref owner)));
            Console.WriteLine("AS_DataRequest: " + Texto(alerta.AS_DataRequest("Empleados", new object[] { "a", "b" })));
            Console.WriteLine("AS_RowRequest: " + Texto(alerta.AS_RowRequest("Empleados", paquete, 0, ref owner)));
            // comando is passed by reference and printed after the call, so any value the server
            // writes back into Params is what gets shown.
            object comando = "";
            alerta.AS_Execute("Empleados", "UPDATE EMPLEADOS", ref comando, ref owner);
            Console.WriteLine("AS_Execute: " + Texto(comando));
            resultado = alerta.Generic(new object[] { "Procedimiento", 1 }, out salida);
            Console.WriteLine("Generic: {0} {1}", resultado, Texto(salida));
            Console.WriteLine("BuscarFechaServidor: {0}", alerta.BuscarFechaServidor());
            alerta.ActualizarSalidas("PRG01");
            Console.WriteLine("ActualizarSalidas: hecho");
            // args[2], the login user, is reused here as the user code.
            alerta.BuscarPathProgramaArreglo(new object[] { "PRG01" }, "parametros", "A", args[2], out salida);
            Console.WriteLine("BuscarPathProgramaArreglo: " + Texto(salida));
            Console.WriteLine("GenerarRMT: {0}", alerta.GenerarRMT(new object[] { "RMT01", "2026" }));
            alerta.AsignaEmpresa(new object[] { "EMP01" });
            Console.WriteLine("AsignaEmpresa: hecho");
            resultado = alerta.EjecutarSQL(new object[] { "SELECT 1" }, out salida, out error);
            Console.WriteLine("EjecutarSQL: {0} {1} {2}", resultado, Texto(salida), error);
            // Dispose runs only on this path; the early return after a rejected login skips it.
            alerta.Dispose();
            return 0;
        }

        /// <summary>
        /// DBNull prints as "DBNull" and byte arrays are decoded as UTF-8. Object arrays recurse
        /// and join with commas, so nested arrays flatten into one list: { "a", { "b", "c" } }
        /// gives "a,b,c". Anything else goes through Convert.ToString, which gives "" for null.
        /// </summary>
        private static string Texto(object valor)
        {
            if (valor is DBNull) return "DBNull";
            if (valor is byte[]) return Encoding.UTF8.GetString((byte[])valor);
            if (valor is object[]) return string.Join(",", ((object[])valor).Select(Texto));
            return Convert.ToString(valor);
        }
    }
}
