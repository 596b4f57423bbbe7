using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KGnAlertServer;
using Xunit;

namespace KGnAlertBD.Tests
{
    //Stand-in en el proceso de las pruebas, con un puerto propio, y un KGnAlert
    //conectado a él como lo deja el cliente COM tras iniciar sesión
    public class Servidor : IDisposable
    {
        /// <summary>
        /// The host opens in the field initializer, which runs before the constructor, so the
        /// server is already listening when the constructor logs in.
        /// </summary>
        public readonly ServiceHost Host = KGnAlertServicio.Abrir(18523);
        public readonly KGnAlert Alerta = new KGnAlert();

        public Servidor()
        {
            object salida;
            string error;
            Alerta.Set_Appserver("localhost", "18523");
            Alerta.ProgramLogin(new object[] { "usuario" }, out salida, out error);
        }

        public void Dispose()
        {
            Alerta.Dispose();
            Host.Close();
        }
    }

    //Cada prueba llama a KGnAlert como el cliente COM y lee lo que llegó al servidor
    public class KGnAlertTests : IClassFixture<Servidor>
    {
        private readonly KGnAlert alerta;
        /// <summary>
        /// xUnit builds a new instance of the test class for each test, so these out and ref
        /// holders start over every time: parametros as DBNull.Value and owner as null.
        /// </summary>
        private object salida, owner, parametros = DBNull.Value;
        private string error;
        private int cuenta;

        public KGnAlertTests(Servidor servidor)
        {
            alerta = servidor.Alerta;
        }

        /// <summary>
        /// Reads under the same lock the server takes when it appends, since WCF calls add lines
        /// from other threads. Last throws if the operation was never recorded.
        /// </summary>
        private static string Ultima(string operacion)
        {
            lock (KGnAlertServicio.Llamadas)
            {
                return KGnAlertServicio.Llamadas.Last(l => l.StartsWith(operacion + "("));
            }
        }

        //El stand-in en otro proceso, para perderlo de verdad al terminarlo
        private static Process Iniciar(string puerto)
        {
            var servidor = Process.Start(new ProcessStartInfo("mono", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "KGnAlertServer.exe") + " " + puerto)
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false
            });
            // Blocks until the server prints its listening line, which its Main writes only after
            // the host is open, so the first call cannot hit a closed port. Later stdout lines are
            // the calls the server records.
            servidor.StandardOutput.ReadLine();
            return servidor;
        }

        private static Process Reiniciar(Process servidor, string puerto)
        {
            servidor.Kill();
            // Waiting for exit frees the port before the new process binds the same one.
            servidor.WaitForExit();
            return Iniciar(puerto);
        }

        [Fact]
        public void ProgramLogin_DevuelveLosDatosOElRechazo()
        {
            Assert.Equal(0, alerta.ProgramLogin(new object[] { "usuario" }, out salida, out error));
            Assert.Equal(new object[] { "usuario" }, salida);
            Assert.Equal(1, alerta.ProgramLogin(new object[] { "" }, out salida, out error));
            Assert.Contains("usuario", error);
        }

        [Fact]
        public void AS_GetProviderNames_Y_AS_GetParams()
        {
            alerta.AS_ApplyUpdates("Nombres", new byte[] { 1 }, 0, out cuenta, ref owner);
            Assert.Contains("Nombres", ((string)alerta.AS_GetProviderNames()).Split(';'));
            Assert.Equal("Nombres", alerta.AS_GetParams("Nombres", ref owner));
        }

        [Fact]
        public void AS_GetRecords_EnviaParamsYCommandTextVacios()
        {
            Assert.Null(alerta.AS_GetRecords("SinDatos", -1, out cuenta, 0, null, ref parametros, ref owner));
            // The expected line shows a null CommandText arriving as an empty string and DBNull
            // Params arriving as a one-element array holding an empty string; owner arrives as
            // null.
            Assert.Equal("AS_GetRecords(\"SinDatos\", -1, 0, \"\", [\"\"], null)", Ultima("AS_GetRecords"));
            Assert.Equal("", parametros);
            Assert.Equal(0, cuenta);
        }

        [Fact]
        public void AS_ApplyUpdates_DevuelveDBNullYGuardaElPaquete()
        {
            Assert.Equal(DBNull.Value, alerta.AS_ApplyUpdates("Empleados", new byte[] { 1, 2, 3 }, 0, out cuenta, ref owner));
            Assert.Equal(0, cuenta);
            Assert.Equal(new byte[] { 1, 2, 3 }, alerta.AS_GetRecords("Empleados", -1, out cuenta, 0, "", ref parametros, ref owner));
            Assert.Equal(1, cuenta);
        }

        [Fact]
        public void AS_DataRequest_Y_AS_RowRequest()
        {
            // DBNull is expected to travel as [""], which the server joins into an empty string.
            Assert.Equal("", alerta.AS_DataRequest("Empleados", DBNull.Value));
            Assert.Equal("AS_DataRequest(\"Empleados\", [\"\"])", Ultima("AS_DataRequest"));
            Assert.Equal("a,b", alerta.AS_DataRequest("Empleados", new object[] { "a", "b" }));
            Assert.Equal(new byte[] { 4 }, alerta.AS_RowRequest("Empleados", new byte[] { 4 }, 0, ref owner));
        }

        [Fact]
        public void AS_Execute_DevuelveParams()
        {
            object comando = "";
            alerta.AS_Execute("Empleados", "UPDATE EMPLEADOS", ref comando, ref owner);
            Assert.Equal("UPDATE EMPLEADOS", comando);
        }

        [Fact]
        public void Generic_ConDBNullEnviaUnVacio()
        {
            Assert.Equal(1, alerta.Generic(DBNull.Value, out salida));
            Assert.Equal("Generic([\"\"])", Ultima("Generic"));
            Assert.Equal(new object[] { "" }, salida);
        }

        [Fact]
        public void BuscarFechaServidor_DevuelveLaFecha()
        {
            Assert.InRange(alerta.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidas_LlegaAlServidor()
        {
            alerta.ActualizarSalidas("PRG01");
            Assert.Equal("ActualizarSalidas(\"PRG01\")", Ultima("ActualizarSalidas"));
        }

        [Fact]
        public void AsignaEmpresa_LlegaAlServidor()
        {
            alerta.AsignaEmpresa(new object[] { "EMP01" });
            Assert.Equal("AsignaEmpresa([\"EMP01\"])", Ultima("AsignaEmpresa"));
        }

        [Fact]
        public void BuscarPathProgramaArreglo_DevuelveElArreglo()
        {
            alerta.BuscarPathProgramaArreglo(new object[] { "PRG01" }, "parametros", "A", "usuario", out salida);
            Assert.Equal(new object[] { "PRG01", "parametros", "A", "usuario" }, salida);
        }

        [Fact]
        public void GenerarRMT_DevuelveElResultado()
        {
            // 2026 is an int here, so it is logged without quotes through the invariant culture.
            Assert.Equal(2, alerta.GenerarRMT(new object[] { "RMT01", 2026 }));
            Assert.Equal("GenerarRMT([\"RMT01\",2026])", Ultima("GenerarRMT"));
        }

        [Fact]
        public void EjecutarSQL_DevuelveLosDatos()
        {
            Assert.Equal(1, alerta.EjecutarSQL(new object[] { "SELECT 1" }, out salida, out error));
            Assert.Equal(new object[] { "SELECT 1" }, salida);
            Assert.Equal("", error);
        }

        [Fact]
        public void TrasPerderLaConexion_IniciaSesionDeNuevo()
        {
            // A separate client and a server process on port 18524, so killing this server leaves
            // the shared fixture untouched.
            var otra = new KGnAlert();
            Process servidor = Iniciar("18524");
            try
            {
                otra.Set_Appserver("localhost", "18524");
                otra.ProgramLogin(new object[] { "reconexion" }, out salida, out error);
                // The restarted process has no session, so the next call is expected to succeed
                // only if KGnAlert logs in again first.
                servidor = Reiniciar(servidor, "18524");
                Assert.Null(otra.AS_GetRecords("SinDatos", -1, out cuenta, 0, null, ref parametros, ref owner));
                // The first line the new server prints after listening must be the repeated login
                // with the stored user data, which shows the login came before AS_GetRecords.
                Assert.Equal("ProgramLogin([\"reconexion\"])", servidor.StandardOutput.ReadLine());

                // After this rejected login the stored data is the empty user. The automatic login
                // after the restart is then expected to fail too, and its rejection text, the same
                // one held in error, must surface as the COMException message.
                otra.ProgramLogin(new object[] { "" }, out salida, out error);
                servidor = Reiniciar(servidor, "18524");
                Assert.Equal(error, Assert.Throws<COMException>(() => otra.AS_GetRecords("SinDatos", -1, out cuenta, 0, null, ref parametros, ref owner)).Message);
            }
            finally
            {
                // Kills whichever process is current, since Reiniciar replaces the variable on
                // each restart.
                servidor.Kill();
            }
        }

        [Fact]
        public void Dispose_CierraLaConexion()
        {
            // Uses its own client, so disposing it leaves the shared Alerta usable. Any call after
            // Dispose must fail as a COMException.
            var otra = new KGnAlert();
            otra.Set_Appserver("localhost", "18523");
            otra.ProgramLogin(new object[] { "usuario" }, out salida, out error);
            otra.Dispose();
            Assert.Throws<COMException>(() => otra.BuscarFechaServidor());
        }

        [Fact]
        public void Errores_FallaDelServidorYServidorAusente()
        {
            Assert.Contains("ProviderName", Assert.Throws<COMException>(() => alerta.AS_GetParams("", ref owner)).Message);

            var otra = new KGnAlert();
            Process servidor = Iniciar("18525");
            otra.Set_Appserver("localhost", "18525");
            otra.ProgramLogin(new object[] { "usuario" }, out salida, out error);
            servidor.Kill();
            servidor.WaitForExit();
            // With the server gone, a new login is expected to report failure through a result of
            // 1 and a non-empty error rather than by throwing.
            Assert.Equal(1, otra.ProgramLogin(new object[] { "usuario" }, out salida, out error));
            Assert.NotEmpty(error);
        }
    }
}
