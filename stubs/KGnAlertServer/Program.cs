// Stand-in del servidor de aplicaciones Kactus, sin base de datos y sin usuarios.
// Atiende el contrato IKGnAlertWCF por net.tcp, anota cada llamada con sus entradas
// y contesta a partir de esas mismas entradas.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Text;
using KGnAlertBD.ServiceReference;

namespace KGnAlertServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class KGnAlertServicio : IKGnAlertWCF
    {
        //Llamadas recibidas, una línea por llamada
        public static readonly List<string> Llamadas = new List<string>();
        //Datos de cada proveedor, comunes a todas las sesiones
        private static readonly Dictionary<string, object> Datos = new Dictionary<string, object>();

        public static void Main(string[] args)
        {
            int puerto = args.Length > 0 ? int.Parse(args[0]) : 8523;
            using (ServiceHost host = Abrir(puerto))
            {
                Console.WriteLine("Escuchando en {0}; Enter para terminar", host.Description.Endpoints[0].Address);
                Console.ReadLine();
            }
        }

        public static ServiceHost Abrir(int puerto)
        {
            var host = new ServiceHost(typeof(KGnAlertServicio));
            host.AddServiceEndpoint(typeof(IKGnAlertWCF), new NetTcpBinding(SecurityMode.None),
                "net.tcp://localhost:" + puerto + "/IKGnAlertWCF");
            host.Description.Behaviors.Find<ServiceDebugBehavior>().IncludeExceptionDetailInFaults = true;
            host.Open();
            return host;
        }

        private static void Anotar(string operacion, params object[] entradas)
        {
            string linea = operacion + "(" + string.Join(", ", entradas.Select(Texto)) + ")";
            lock (Llamadas)
            {
                Llamadas.Add(linea);
            }
            Console.WriteLine(linea);
        }

        private static string Texto(object valor)
        {
            if (valor == null) return "null";
            if (valor is string) return "\"" + valor + "\"";
            if (valor is byte[]) return "b\"" + Encoding.UTF8.GetString((byte[])valor) + "\"";
            if (valor is object[]) return "[" + string.Join(",", ((object[])valor).Select(Texto)) + "]";
            return Convert.ToString(valor, CultureInfo.InvariantCulture);
        }

        private static void Proveedor(string ProviderName)
        {
            if (string.IsNullOrEmpty(ProviderName))
                throw new FaultException("El nombre del proveedor (ProviderName) está vacío");
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Anotar("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            Proveedor(ProviderName);
            lock (Datos)
            {
                Datos[ProviderName] = Delta;
            }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Anotar("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            Proveedor(ProviderName);
            object datos;
            lock (Datos)
            {
                Datos.TryGetValue(ProviderName, out datos);
            }
            RecsOut = datos == null ? 0 : 1;
            return datos;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Anotar("AS_DataRequest", ProviderName, Data);
            Proveedor(ProviderName);
            return string.Join(",", Data);
        }

        public object AS_GetProviderNames()
        {
            Anotar("AS_GetProviderNames");
            lock (Datos)
            {
                return string.Join(";", Datos.Keys);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Anotar("AS_GetParams", ProviderName, OwnerData);
            Proveedor(ProviderName);
            return ProviderName;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Anotar("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            Proveedor(ProviderName);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Anotar("AS_Execute", ProviderName, CommandText, Params, OwnerData);
            Proveedor(ProviderName);
            Params = CommandText;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Anotar("ProgramLogin", (object)pDataIN);
            pDataOUT = null;
            if (pDataIN == null || pDataIN.Length == 0 || string.IsNullOrEmpty(Convert.ToString(pDataIN[0])))
            {
                pStError = "Ingreso rechazado: no se indicó el usuario";
                return 1;
            }
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Anotar("Generic", (object)pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Anotar("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Anotar("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Anotar("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma.Concat(new object[] { pStParams, pStTipUsua, pStCodUsua }).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Anotar("GenerarRMT", (object)pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Anotar("AsignaEmpresa", (object)pDataIN);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Anotar("EjecutarSQL", (object)pDataIN);
            pDataOUT = pDataIN;
            pStError = "";
            return pDataIN.Length;
        }
    }
}
