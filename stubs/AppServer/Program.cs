// Stand-in for the application server, which can't be had here. It hosts IKEdFomeiWCF over
// net.tcp at the address that ServiceWrapper builds, and answers each call from its arguments and
// from its session's user and company, so that a caller can see what arrived.
using System;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using KEdFomeiBD.ServiceReference;

namespace AppServer
{
    /// <summary>
    /// One instance a session, so that the login's user and the company stay with the session.
    /// IncludeExceptionDetailInFaults lets a fault's text reach the client under Mono.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KEdFomeiWCF : IKEdFomeiWCF
    {
        string usuario;
        string empresa;

        /// <summary>
        /// Opens the service on this machine's port; the caller closes the host.
        /// </summary>
        public static ServiceHost Abrir(int puerto)
        {
            var host = new ServiceHost(typeof(KEdFomeiWCF));
            host.AddServiceEndpoint(typeof(IKEdFomeiWCF), new NetTcpBinding(SecurityMode.None),
                "net.tcp://localhost:" + puerto + "/" + typeof(IKEdFomeiWCF).Name);
            host.Open();
            return host;
        }

        static void Main(string[] args)
        {
            var host = Abrir(int.Parse(args[0]));
            Console.WriteLine("AppServer escuchando en " + host.Description.Endpoints[0].Address);
            // Reads no input, so that it can run in the background until it is stopped.
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Every operation but the login and the date needs a session that has logged in.
        /// </summary>
        void ExigirUsuario(string operacion)
        {
            if (usuario == null)
            {
                throw new FaultException(operacion + ": no hay un usuario conectado en esta sesion");
            }
        }

        /// <summary>
        /// Builds the answer to an operation: its name, the session's user and company and the
        /// values it received.
        /// </summary>
        string Eco(string operacion, params object[] valores)
        {
            ExigirUsuario(operacion);
            return operacion + " " + usuario + "@" + empresa + ": " + string.Join("; ", valores);
        }

        static string Describir(object[] arreglo)
        {
            return arreglo.Length + " [" + string.Join(", ", arreglo.Select(x => "'" + x + "'")) + "]";
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            OwnerData = Eco("AS_ApplyUpdates", ProviderName, Delta, MaxErrors);
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            RecsOut = Params.Length;
            return Eco("AS_GetRecords", ProviderName, Count, Options, CommandText, Describir(Params));
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            return Eco("AS_DataRequest", ProviderName, Describir(Data));
        }

        public object AS_GetProviderNames()
        {
            return Eco("AS_GetProviderNames");
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            return Eco("AS_GetParams", ProviderName, OwnerData);
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            return Eco("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            OwnerData = Eco("AS_Execute", ProviderName, CommandText, Params);
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string usuarioIN = Convert.ToString(pDataIN[0]);
            if (usuarioIN == "")
            {
                pDataOUT = new object[0];
                pStError = "ProgramLogin: el usuario esta vacio";
                return 1;
            }
            usuario = usuarioIN;
            pDataOUT = new object[] { usuario };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            pDataOUT = new object[] { Eco("Generic", Describir(pDataIN)) };
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Console.WriteLine(Eco("ActualizarSalidas", pStCodProg));
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            pDataOUT = new object[] { Eco("BuscarPathProgramaArreglo", Describir(pArrPrograma), pStParams, pStTipUsua, pStCodUsua) };
        }

        public int GenerarRMT(object[] pDataIN)
        {
            ExigirUsuario("GenerarRMT");
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            ExigirUsuario("AsignaEmpresa");
            empresa = Convert.ToString(pDataIN[0]);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = new object[] { Eco("EjecutarSQL", Describir(pDataIN)) };
            pStError = "";
            return pDataIN.Length;
        }
    }
}
