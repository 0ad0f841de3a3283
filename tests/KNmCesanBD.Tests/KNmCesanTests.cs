/*
 * Exercises KNmCesan against the KNmCesanWCF service: each test instance hosts the service on its
 * own port, points KNmCesan at it with Set_Appserver and logs in as ana before calling. Console
 * output goes to a StringWriter so tests can assert on the call lines the service writes, and
 * Dispose aborts the host. ReiniciarServidor reopens the host on the same port, dropping the
 * server-side session while the static provider data stays, so tests can check how KNmCesan
 * recovers. Server faults are expected to reach callers as COMException.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Threading;
using KNmCesanBD;
using Xunit;

namespace KNmCesanBD.Tests
{
    // KNmCesan joined as the Kactus client joins it, to the stand-in server opened in-process.
    public class KNmCesanTests : IDisposable
    {
        static int ultimoPuerto = 18600;
        /// <summary>
        /// Interlocked.Increment gives each test instance its own port, the first being 18601, so
        /// no two hosts share a port even when instances are created concurrently.
        /// </summary>
        readonly int puerto = Interlocked.Increment(ref ultimoPuerto);
        readonly StringWriter consola = new StringWriter();
        readonly KNmCesan cesan = new KNmCesan();
        ServiceHost host;

        public KNmCesanTests()
        {
            // Console.SetOut is process-wide, so the service's log lines written through
            // Console.WriteLine land in this writer.
            Console.SetOut(consola);
            host = KNmCesanWCF.Program.Abrir(puerto);
        }

        public void Dispose()
        {
            // Abort drops the host at once instead of waiting for open sessions to close.
            host.Abort();
        }

        /// <summary>
        /// An empty clave makes the service refuse the login with "Falta la clave" and result 1;
        /// any other value logs in.
        /// </summary>
        int Conectar(string clave, out object datos, out string error)
        {
            cesan.Set_Appserver("localhost:" + puerto, "KNmCesanWCF");
            return cesan.ProgramLogin(new object[] { "ana", clave }, out datos, out error);
        }

        /// <summary>
        /// Ignores the login result, so it only yields a logged-in object because the password it
        /// passes is non-empty.
        /// </summary>
        KNmCesan Conectado()
        {
            object datos;
            string error;
            Conectar("secreto", out datos, out error);
            return cesan;
        }

        void ReiniciarServidor()
        {
            host.Abort();
            host = KNmCesanWCF.Program.Abrir(puerto);
        }

        [Fact]
        public void ConectaEIniciaSesion()
        {
            object datos;
            string error;
            Assert.Equal(0, Conectar("secreto", out datos, out error));
            Assert.Equal(new object[] { "ana" }, datos);
        }

        [Fact]
        public void GuardaYLeeElPaqueteDeUnProveedor()
        {
            int errores, registros;
            object owner = "", parametros = "";
            // The service returns null from AS_ApplyUpdates; the test expects KNmCesan to hand it
            // back as DBNull.Value.
            Assert.Same(DBNull.Value, Conectado().AS_ApplyUpdates("Nomina", new byte[] { 7, 8 }, -1, out errores, ref owner));
            Assert.Equal(new byte[] { 7, 8 }, cesan.AS_GetRecords("Nomina", -1, out registros, 0, "", ref parametros, ref owner));
            Assert.Contains("Nomina", ((string)cesan.AS_GetProviderNames()).Split(','));
        }

        [Fact]
        public void OtrasLlamadasDeIAppServer()
        {
            object owner = "", parametros = "fecha=2026";
            Conectado().AS_Execute("Cargos", "UPDATE", ref parametros, ref owner);
            // AS_Execute stored Params under "Cargos", which AS_GetParams reads back; the next
            // call's result is the array joined with commas.
            Assert.Equal("fecha=2026", cesan.AS_GetParams("Cargos", ref owner));
            Assert.Equal("a,b", cesan.AS_DataRequest("Cargos", new object[] { "a", "b" }));
            Assert.Equal("fila", cesan.AS_RowRequest("Cargos", "fila", 1, ref owner));
        }

        [Fact]
        public void Generic()
        {
            object salida;
            Assert.Equal(0, Conectado().Generic(new object[] { "x", 3 }, out salida));
            Assert.Equal(new object[] { "x", 3 }, salida);
        }

        [Fact]
        public void BuscarFechaServidor()
        {
            Assert.InRange(Conectado().BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void BuscarPathProgramaArreglo()
        {
            object salida;
            Conectado().BuscarPathProgramaArreglo(new object[] { "KNmCesan", "KNmPagos" }, "", "A", "ana", out salida);
            Assert.Equal(new object[] { "KNmCesan.exe", "KNmPagos.exe" }, salida);
        }

        [Fact]
        public void GenerarRMT()
        {
            // The service answers with the array's length, so three elements give 3.
            Assert.Equal(3, Conectado().GenerarRMT(new object[] { 1, 2, 3 }));
        }

        [Fact]
        public void EjecutarSQL()
        {
            object salida;
            string error;
            Assert.Equal(0, Conectado().EjecutarSQL(new object[] { "SELECT 1" }, out salida, out error));
            Assert.Equal(new object[] { "SELECT 1" }, salida);
            // An empty first element makes Responder return 1 with the missing-statement message.
            Assert.Equal(1, cesan.EjecutarSQL(new object[] { "" }, out salida, out error));
            Assert.Equal("Falta la sentencia SQL", error);
        }

        [Fact]
        public void GenerarReporte()
        {
            object salida;
            string error;
            Assert.Equal(0, Conectado().GenerarReporte(new object[] { "Cesantias" }, out salida, out error));
            Assert.Equal(new object[] { "Cesantias" }, salida);
        }

        [Fact]
        public void AsignaEmpresaYActualizarSalidasLleganAlServidor()
        {
            Conectado().AsignaEmpresa(new object[] { "E01" });
            cesan.ActualizarSalidas("KNmCesan");
            // Texto renders arrays in braces, so new object[] { "E01" } is logged as {E01}.
            Assert.Contains("AsignaEmpresa({E01})", consola.ToString());
            Assert.Contains("ActualizarSalidas(KNmCesan)", consola.ToString());
        }

        [Fact]
        public void DisposeCierraLaConexion()
        {
            Conectado().Dispose();
            Assert.Throws<COMException>(() => cesan.BuscarFechaServidor());
        }

        [Fact]
        public void AS_GetRecordsYGenericEnvuelvenDBNullYValoresSueltos()
        {
            int errores, registros;
            object owner = "", dbnull = DBNull.Value, suelto = 5, salida;
            Conectado().AS_ApplyUpdates("Sueltos", new byte[] { 1 }, -1, out errores, ref owner);
            // The ref DBNull and the ref loose 5 both come back as "" after the call, and the log
            // shows 5 reached the service wrapped as {5}, with the null CommandText and the
            // OwnerData "" printed empty.
            Assert.Equal(new byte[] { 1 }, cesan.AS_GetRecords("Sueltos", -1, out registros, 0, null, ref dbnull, ref owner));
            Assert.Equal(new byte[] { 1 }, cesan.AS_GetRecords("Sueltos", -1, out registros, 0, null, ref suelto, ref owner));
            Assert.Equal("", dbnull);
            Assert.Equal("", suelto);
            Assert.Contains("AS_GetRecords(Sueltos, -1, 0, , {5}, )", consola.ToString());
            Assert.Equal("", cesan.AS_DataRequest("Sueltos", DBNull.Value));
            cesan.Generic(DBNull.Value, out salida);
            Assert.Equal(new object[] { "" }, salida);
        }

        [Fact]
        public void LosErroresDelServidorSonCOMException()
        {
            int registros;
            object owner = "", parametros = "";
            cesan.Set_Appserver("localhost:" + puerto, "KNmCesanWCF");
            // Without ProgramLogin the service's Llamada throws "Sesión no iniciada"; the test
            // expects that text inside a COMException.
            Assert.Contains("Sesión no iniciada", Assert.Throws<COMException>(() => cesan.GenerarRMT(new object[0])).Message);
            Assert.Contains("Proveedor desconocido: Nadie", Assert.Throws<COMException>(
                () => Conectado().AS_GetRecords("Nadie", -1, out registros, 0, "", ref parametros, ref owner)).Message);
        }

        [Fact]
        public void ConexionPerdidaVuelveAIniciarSesion()
        {
            int errores, registros;
            object owner = "", parametros = "", salida;
            string error;
            Conectado().AS_ApplyUpdates("Perdida", new byte[] { 9 }, -1, out errores, ref owner);
            // The restarted host has no logged-in session, yet the read is expected to succeed, so
            // KNmCesan must log in again; the "Perdida" packet survives because the service's
            // Proveedores dictionary is static.
            ReiniciarServidor();
            Assert.Equal(new byte[] { 9 }, cesan.AS_GetRecords("Perdida", -1, out registros, 0, "", ref parametros, ref owner));
            ReiniciarServidor();
            Assert.Equal(0, cesan.EjecutarSQL(new object[] { "SELECT 2" }, out salida, out error));
            Assert.Equal(new object[] { "SELECT 2" }, salida);
        }

        [Fact]
        public void ConexionPerdidaConSesionRechazadaEsCOMException()
        {
            int registros;
            object owner = "", parametros = "", datos;
            string error;
            Conectar("", out datos, out error);
            // The first login was refused, so the renewed login after the restart is expected to
            // fail too, with its error text as the whole COMException message.
            ReiniciarServidor();
            Assert.Equal("Falta la clave", Assert.Throws<COMException>(
                () => cesan.AS_GetRecords("Perdida", -1, out registros, 0, "", ref parametros, ref owner)).Message);
        }

        [Fact]
        public void DisposeTrasConexionPerdidaNoFalla()
        {
            Conectado();
            ReiniciarServidor();
            Assert.Throws<COMException>(() => cesan.BuscarFechaServidor());
            // Dispose must not throw after the connection was lost and a call already failed.
            cesan.Dispose();
        }
    }
}
