using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceModel;
using AppServer;
using Xunit;

namespace KEdFomeiBD.Tests
{
    /// <summary>
    /// Each test hosts the stand-in server on a port of its own and calls KEdFomei as a COM client
    /// does: object arguments, DBNull and object[]. The tests of one class run one after another.
    /// </summary>
    public class KEdFomeiTests : IDisposable
    {
        const string Inactividad = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        readonly int puerto;
        ServiceHost host;
        readonly KEdFomei kedfomei = new KEdFomei();
        object datos;
        string error;

        public KEdFomeiTests()
        {
            var libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            puerto = ((IPEndPoint)libre.LocalEndpoint).Port;
            libre.Stop();
            host = KEdFomeiWCF.Abrir(puerto);
            kedfomei.Set_Appserver("localhost", puerto.ToString());
        }

        public void Dispose()
        {
            kedfomei.Dispose();
            host.Abort();
        }

        int Login(string usuario)
        {
            return kedfomei.ProgramLogin(new object[] { usuario }, out datos, out error);
        }

        /// <summary>
        /// Stops the service host and opens it again on the same port, so that the session of
        /// KEdFomei's channel is lost.
        /// </summary>
        void ReiniciarServidor()
        {
            host.Abort();
            host = KEdFomeiWCF.Abrir(puerto);
        }

        /// <summary>
        /// Gives KEdFomei a new channel, logs in on it and then drops its session.
        /// </summary>
        void CanalPerdido()
        {
            kedfomei.Set_Appserver("localhost", puerto.ToString());
            Login("ana");
            ReiniciarServidor();
        }

        [Fact]
        public void ProgramLogin_DevuelveResultadoDatosYError()
        {
            Assert.Equal(0, Login("ana"));
            Assert.Equal(new object[] { "ana" }, (object[])datos);
            Assert.Equal(1, Login(""));
            Assert.Equal("ProgramLogin: el usuario esta vacio", error);
        }

        [Fact]
        public void LecturaDeProveedores()
        {
            Login("ana");
            object parametros = DBNull.Value;
            object owner = "o1";
            int recsOut;
            Assert.Equal("AS_GetRecords ana@: clientes; -1; 0; ; 1 ['']",
                kedfomei.AS_GetRecords("clientes", -1, out recsOut, 0, null, ref parametros, ref owner));
            Assert.Equal(1, recsOut);
            Assert.Equal("", parametros);
            Assert.Equal("AS_DataRequest ana@: clientes; 1 ['']", kedfomei.AS_DataRequest("clientes", DBNull.Value));
            Assert.Equal("AS_GetProviderNames ana@: ", kedfomei.AS_GetProviderNames());
            Assert.Equal("AS_GetParams ana@: clientes; o1", kedfomei.AS_GetParams("clientes", ref owner));
            Assert.Equal("AS_RowRequest ana@: clientes; fila; 2; o1", kedfomei.AS_RowRequest("clientes", "fila", 2, ref owner));
        }

        [Fact]
        public void EscrituraDeProveedores()
        {
            Login("ana");
            object owner = "o1";
            int errores;
            Assert.Same(DBNull.Value, kedfomei.AS_ApplyUpdates("clientes", new byte[] { 1, 2 }, 0, out errores, ref owner));
            Assert.Equal(0, errores);
            object parametros = "p1";
            kedfomei.AS_Execute("clientes", "DELETE", ref parametros, ref owner);
            Assert.Equal("AS_Execute ana@: clientes; DELETE; p1", owner);
        }

        [Fact]
        public void Generic_EnviaDBNullComoVacio()
        {
            Login("ana");
            Assert.Equal(1, kedfomei.Generic(DBNull.Value, out datos));
            Assert.Equal(new object[] { "Generic ana@: 1 ['']" }, (object[])datos);
        }

        [Fact]
        public void BuscarFechaServidor_DevuelveLaFechaDelServidor()
        {
            var fecha = kedfomei.BuscarFechaServidor();
            Assert.InRange(fecha, DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidas_LlegaAlServidor()
        {
            Login("ana");
            var antes = Console.Out;
            var salida = new StringWriter();
            // The stand-in runs in this process and writes the program code to the console.
            Console.SetOut(salida);
            try
            {
                kedfomei.ActualizarSalidas("NOM001");
            }
            finally
            {
                Console.SetOut(antes);
            }
            Assert.Contains("ActualizarSalidas ana@: NOM001", salida.ToString());
        }

        [Fact]
        public void BuscarPathProgramaArreglo_DevuelveLaRespuesta()
        {
            Login("ana");
            kedfomei.BuscarPathProgramaArreglo(new object[] { "NOM001", "NOM002" }, "p", "A", "u1", out datos);
            Assert.Equal(new object[] { "BuscarPathProgramaArreglo ana@: 2 ['NOM001', 'NOM002']; p; A; u1" }, (object[])datos);
        }

        [Fact]
        public void GenerarRMT_DevuelveElResultado()
        {
            Login("ana");
            Assert.Equal(2, kedfomei.GenerarRMT(new object[] { "RMT", 2014 }));
        }

        [Fact]
        public void AsignaEmpresa_YEjecutarSQL()
        {
            Login("ana");
            kedfomei.AsignaEmpresa(new object[] { "E01" });
            Assert.Equal(1, kedfomei.EjecutarSQL(new object[] { "SELECT 1" }, out datos, out error));
            Assert.Equal(new object[] { "EjecutarSQL ana@E01: 1 ['SELECT 1']" }, (object[])datos);
            Assert.Equal("", error);
        }

        [Fact]
        public void Errores_LleganComoCOMException()
        {
            // Before any login the server raises a fault; its text is passed on alone.
            var ex = Assert.Throws<COMException>(() => kedfomei.GenerarRMT(new object[] { "RMT" }));
            Assert.Equal("GenerarRMT: no hay un usuario conectado en esta sesion", ex.Message);
            // A value that is no object[] fails the cast; the type name comes before the message.
            ex = Assert.Throws<COMException>(() => kedfomei.GenerarRMT("RMT"));
            Assert.StartsWith("System.InvalidCastException  ", ex.Message);
        }

        [Fact]
        public void PerdidaDeConexion_ReconectaORecuerdaLaInactividad()
        {
            Login("ana");
            var perdido = (ICommunicationObject)typeof(KEdFomei)
                .GetField("com", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(kedfomei);
            ReiniciarServidor();
            // EjecutarSQL and AS_GetRecords reconnect, log in again as ana and repeat the call.
            Assert.Equal(1, kedfomei.EjecutarSQL(new object[] { "SELECT 1" }, out datos, out error));
            Assert.Equal(new object[] { "EjecutarSQL ana@: 1 ['SELECT 1']" }, (object[])datos);
            // The reconnect released the channel that lost its session.
            Assert.Equal(CommunicationState.Closed, perdido.State);
            ReiniciarServidor();
            object parametros = "p1";
            object owner = null;
            int recsOut;
            Assert.Equal("AS_GetRecords ana@: clientes; 1; 0; SELECT; 1 ['p1']",
                kedfomei.AS_GetRecords("clientes", 1, out recsOut, 0, "SELECT", ref parametros, ref owner));
            // Generic and BuscarFechaServidor don't reconnect; they report the inactivity.
            // Mono's channel reports the loss as a communication error or a timeout only on the
            // first call after it, so each case starts on a channel of its own.
            CanalPerdido();
            var ex = Assert.Throws<COMException>(() => kedfomei.Generic(DBNull.Value, out datos));
            Assert.EndsWith("Exception" + Inactividad, ex.Message);
            CanalPerdido();
            ex = Assert.Throws<COMException>(() => kedfomei.BuscarFechaServidor());
            Assert.EndsWith("Exception  " + Inactividad, ex.Message);
            // ProgramLogin on the dead channel returns 0 with the error text.
            CanalPerdido();
            Assert.Equal(0, Login("ana"));
            Assert.Equal(0, datos);
            Assert.NotEmpty(error);
        }

        [Fact]
        public void Dispose_CierraElCanal()
        {
            Login("ana");
            kedfomei.Dispose();
            var ex = Assert.Throws<COMException>(() => kedfomei.BuscarFechaServidor());
            Assert.StartsWith("System.ObjectDisposedException  ", ex.Message);
            Assert.Contains("Object name", ex.Message);
        }
    }
}
