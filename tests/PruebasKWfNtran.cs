/*
 * Integration tests that drive the KWfNtran client against a ServidorKWfNtran host running in the
 * same process. The host is started once on a free local port and shared by every test in the
 * Servidor collection. Each test logs in through Set_Appserver and ProgramLogin, then exercises
 * one group of calls, from the provider-style AS_ methods to EjecutarSQL and the session calls.
 * All tests share one in-memory database, so writes persist from one test to the next. Server
 * failures are expected to reach the caller as COMException.
 */
namespace KWfNtranBD.Tests
{
    using System;
    using System.Data;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using System.Runtime.InteropServices;
    using System.ServiceModel;
    using System.Threading;
    using AppServer;
    using Xunit;

    /// <summary>
    /// Fixture that hosts the service for the collection; Puerto is the port, as text, that clients
    /// pass to Set_Appserver.
    /// </summary>
    public class ServidorPrueba : IDisposable
    {
        public string Puerto;
        ServiceHost host;

        public ServidorPrueba()
        {
            // Binding a listener to port 0 makes the OS pick an unused port; the listener is
            // stopped right away so the service host can bind that port itself.
            TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            int puerto = ((IPEndPoint)libre.LocalEndpoint).Port;
            libre.Stop();
            // IniciarServidor also opens a fresh in-memory database seeded from datos.sql, so each
            // fixture starts from the seed rows.
            host = ServidorKWfNtran.IniciarServidor(puerto);
            Puerto = puerto.ToString();
        }

        public void Dispose()
        {
            // Abort tears the host down at once instead of waiting for sessions that clients left
            // open.
            host.Abort();
        }
    }

    /// <summary>
    /// xUnit creates one ServidorPrueba for the test classes in the Servidor collection and
    /// disposes it after them. It runs those tests one at a time, so changes to the static timeout
    /// and the shared database don't overlap.
    /// </summary>
    [CollectionDefinition("Servidor")]
    public class ColeccionServidor : ICollectionFixture<ServidorPrueba>
    {
    }

    [Collection("Servidor")]
    public class PruebasKWfNtran
    {
        ServidorPrueba servidor;

        public PruebasKWfNtran(ServidorPrueba servidor)
        {
            this.servidor = servidor;
        }

        /// <summary>
        /// Logs in as ADMIN unless told otherwise, and fails the test if ProgramLogin doesn't
        /// return 0.
        /// </summary>
        KWfNtran Conectar(string usuario = "ADMIN", string clave = "clave")
        {
            KWfNtran k = new KWfNtran();
            k.Set_Appserver("localhost", servidor.Puerto);
            object datos;
            string error;
            Assert.Equal(0, k.ProgramLogin(new object[] { usuario, clave }, out datos, out error));
            return k;
        }

        /// <summary>
        /// Runs SQL through EjecutarSQL and returns its rows, each an object array in column order;
        /// a non-zero result fails the test.
        /// </summary>
        static object[] Consultar(KWfNtran k, string sql)
        {
            object datos;
            string error;
            Assert.Equal(0, k.EjecutarSQL(new object[] { sql }, out datos, out error));
            return (object[])datos;
        }

        /// <summary>
        /// Reads EMPLEADOS through AS_GetRecords and loads the returned XML, which carries its own
        /// schema, into a DataSet.
        /// </summary>
        static DataSet Registros(KWfNtran k, int cantidad, out int registros)
        {
            object parametros = DBNull.Value;
            object propietario = null;
            DataSet datos = new DataSet();
            datos.ReadXml(new StringReader((string)k.AS_GetRecords("EMPLEADOS", cantidad, out registros, 0, null, ref parametros, ref propietario)));
            // A DBNull Params is expected to come back from the client as an empty string.
            Assert.Equal("", parametros);
            // ReadXml leaves loaded rows in the Added state; accepting them makes GetChanges
            // report only later edits instead of re-sending the whole table as inserts.
            datos.AcceptChanges();
            return datos;
        }

        [Fact]
        public void IngresoConClaveBuenaYMala()
        {
            KWfNtran k = new KWfNtran();
            k.Set_Appserver("localhost", servidor.Puerto);
            object datos;
            string error;
            Assert.Equal(0, k.ProgramLogin(new object[] { "ADMIN", "clave" }, out datos, out error));
            // On success the output holds the user's COD_USUA and TIP_USUA.
            Assert.Equal(new object[] { "ADMIN", "A" }, datos);
            // The same client can log in again; a wrong password gives 1 and the server's message.
            Assert.Equal(1, k.ProgramLogin(new object[] { "ADMIN", "otra" }, out datos, out error));
            Assert.Contains("incorrectos", error);
            k.Dispose();
        }

        [Fact]
        public void LeerPorProveedor()
        {
            KWfNtran k = Conectar();
            Assert.Contains("EMPLEADOS", ((string)k.AS_GetProviderNames()).Split(';'));
            int registros;
            // A Count of -1 returns all three seed rows; a Count of 2 trims the reply to the first
            // two rows, and RecsOut follows.
            Assert.Equal(3, Registros(k, -1, out registros).Tables["EMPLEADOS"].Rows.Count);
            Assert.Equal(3, registros);
            Assert.Equal(2, Registros(k, 2, out registros).Tables["EMPLEADOS"].Rows.Count);
            Assert.Equal(2, registros);
            object propietario = null;
            Assert.Contains("NOM_EMPL", (string)k.AS_GetParams("EMPLEADOS", ref propietario));
            // The server matches Row against SQLite's rowid, not against COD_EMPL.
            Assert.Contains("Luis Rojas", (string)k.AS_RowRequest("EMPLEADOS", 2, 0, ref propietario));
            // The server joins Data with ';', so an empty result means the DBNull argument arrived
            // as one empty string.
            Assert.Equal("", k.AS_DataRequest("EMPLEADOS", DBNull.Value));
            k.Dispose();
        }

        [Fact]
        public void EscribirPorProveedor()
        {
            KWfNtran k = Conectar();
            int registros;
            DataSet datos = Registros(k, -1, out registros);
            DataTable tabla = datos.Tables["EMPLEADOS"];
            // 40L matches the Int64 values SQLite gives for integer columns; this row becomes an
            // insert and the edit below an update in the DiffGram.
            tabla.Rows.Add(40L, "Nuevo");
            tabla.Rows[0]["NOM_EMPL"] = "Ana Cambiada";
            StringWriter cambios = new StringWriter();
            datos.GetChanges().WriteXml(cambios, XmlWriteMode.DiffGram);
            int errores;
            object propietario = null;
            // With no failed rows the server returns null, which the client is expected to hand
            // back as DBNull.Value.
            Assert.Equal(DBNull.Value, k.AS_ApplyUpdates("EMPLEADOS", cambios.ToString(), -1, out errores, ref propietario));
            Assert.Equal(0, errores);
            Assert.Equal(new object[] { new object[] { "Ana Cambiada" }, new object[] { "Nuevo" } }, Consultar(k, "SELECT NOM_EMPL FROM EMPLEADOS WHERE COD_EMPL IN (1, 40) ORDER BY COD_EMPL"));

            // Accepting the first batch keeps it out of the next DiffGram.
            datos.AcceptChanges();
            tabla.Rows.Add(41L, "Otro");
            // COD_EMPL 40 now exists, so this insert is expected to fail while 41 still goes in;
            // the server carries on after row errors and sends the failed changes back.
            tabla.Rows.Add(40L, "Repetido");
            cambios = new StringWriter();
            datos.GetChanges().WriteXml(cambios, XmlWriteMode.DiffGram);
            Assert.Contains("Repetido", (string)k.AS_ApplyUpdates("EMPLEADOS", cambios.ToString(), -1, out errores, ref propietario));
            Assert.Equal(1, errores);
            Assert.Single(Consultar(k, "SELECT * FROM EMPLEADOS WHERE COD_EMPL = 41"));

            object parametros = null;
            // Undoes both batches, so the three-row counts in other tests still hold on the shared
            // database.
            k.AS_Execute("EMPLEADOS", "DELETE FROM EMPLEADOS WHERE COD_EMPL >= 40", ref parametros, ref propietario);
            k.AS_Execute("EMPLEADOS", "UPDATE EMPLEADOS SET NOM_EMPL = 'Ana Torres' WHERE COD_EMPL = 1", ref parametros, ref propietario);
            Assert.Equal(3, Consultar(k, "SELECT * FROM EMPLEADOS").Length);
            k.Dispose();
        }

        [Fact]
        public void EjecutarSQL()
        {
            KWfNtran k = Conectar();
            // Integer columns come back as long.
            Assert.Equal(new object[] { new object[] { 2L, "Luis Rojas" } }, Consultar(k, "SELECT COD_EMPL, NOM_EMPL FROM EMPLEADOS WHERE COD_EMPL = 2"));
            object datos;
            string error;
            // An SQL error doesn't throw here: it gives 1 and SQLite's message, which names the
            // missing table.
            Assert.Equal(1, k.EjecutarSQL(new object[] { "SELECT * FROM NINGUNA" }, out datos, out error));
            Assert.Contains("NINGUNA", error);
            k.Dispose();
        }

        [Fact]
        public void BuscarFechaServidor()
        {
            KWfNtran k = Conectar();
            // The server runs in this process, so its clock should fall within one minute either
            // side of the local one.
            Assert.InRange(k.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            k.Dispose();
        }

        [Fact]
        public void SalidaConUsuarioYEmpresa()
        {
            KWfNtran k = Conectar("CONSULTA", "consulta");
            // The server keeps the user and company per session and writes both into the SALIDAS
            // row checked below.
            k.AsignaEmpresa(new object[] { "EMP7" });
            k.ActualizarSalidas("NOMINA");
            Assert.Equal(new object[] { new object[] { "CONSULTA", "EMP7" } }, Consultar(k, "SELECT COD_USUA, COD_EMPR FROM SALIDAS WHERE COD_PROG = 'NOMINA'"));
            k.Dispose();
        }

        [Fact]
        public void BuscarPathPrograma()
        {
            KWfNtran k = Conectar();
            object datos;
            k.BuscarPathProgramaArreglo(new object[] { "PERSONAL", "OTRO" }, "-p", "A", "ADMIN", out datos);
            // Each found path is followed by the parameters, user type and user, space-separated;
            // an unknown program gives an empty string in its slot.
            Assert.Equal(new object[] { "programas/personal.exe -p A ADMIN", "" }, datos);
            k.Dispose();
        }

        [Fact]
        public void GenerarRMTYGeneric()
        {
            KWfNtran k = Conectar();
            Assert.Equal(2, k.GenerarRMT(new object[] { "a", 1 }));
            object datos;
            // Generic echoes its input and returns its length, so a DBNull argument is expected to
            // cross as one empty string.
            Assert.Equal(1, k.Generic(DBNull.Value, out datos));
            Assert.Equal(new object[] { "" }, datos);
            k.Dispose();
        }

        [Fact]
        public void SesionVencida()
        {
            KWfNtran k = Conectar();
            // TEMPORAL gets its own session in t so a stale re-login can be tested later; the row
            // stays in the shared database.
            Consultar(k, "INSERT INTO USUARIOS VALUES ('TEMPORAL', 'uno', 'B')");
            KWfNtran t = Conectar("TEMPORAL", "uno");
            // The timeout is static, so it applies to every session at once, including ones
            // already open; the finally block restores the ten-minute default.
            ServidorKWfNtran.TiempoInactividad = TimeSpan.FromSeconds(1);
            try
            {
                // Each 1.5 s sleep passes the 1 s limit, so the next call on an idle session finds
                // it expired.
                Thread.Sleep(1500);
                int registros;
                // After expiry, a read through AS_GetRecords is still expected to succeed.
                DataSet datos = Registros(k, -1, out registros);
                Assert.Equal(3, registros);
                datos.Tables["EMPLEADOS"].Rows.Add(50L, "Tarde");
                StringWriter cambios = new StringWriter();
                datos.GetChanges().WriteXml(cambios, XmlWriteMode.DiffGram);
                Thread.Sleep(1500);
                int errores;
                object propietario = null;
                // A write after expiry is expected to fail with a request to log in again, and the
                // check below confirms row 50 was not inserted.
                Assert.Contains("por favor ingrese nuevamente", Assert.Throws<COMException>(() => k.AS_ApplyUpdates("EMPLEADOS", cambios.ToString(), -1, out errores, ref propietario)).Message);
                Assert.Empty(Consultar(k, "SELECT * FROM EMPLEADOS WHERE COD_EMPL = 50"));
                Thread.Sleep(1500);
                object filas;
                string error;
                // An UPDATE sent through EjecutarSQL after expiry fails the same way and leaves
                // the password unchanged.
                Assert.Contains("por favor ingrese nuevamente", Assert.Throws<COMException>(() => k.EjecutarSQL(new object[] { "UPDATE USUARIOS SET CLA_USUA = 'dos' WHERE COD_USUA = 'TEMPORAL'" }, out filas, out error)).Message);
                Assert.Single(Consultar(k, "SELECT * FROM USUARIOS WHERE COD_USUA = 'TEMPORAL' AND CLA_USUA = 'uno'"));
                // Changing TEMPORAL's password while t is idle means t's next call is expected to
                // fail with the login error, since the client logs in again with the credentials
                // it kept.
                Consultar(k, "UPDATE USUARIOS SET CLA_USUA = 'dos' WHERE COD_USUA = 'TEMPORAL'");
                Assert.Contains("incorrectos", Assert.Throws<COMException>(() => Registros(t, -1, out registros)).Message);
                Thread.Sleep(1500);
                // Unlike the read at the start, BuscarFechaServidor after expiry is expected to
                // fail.
                Assert.Contains("por favor ingrese nuevamente", Assert.Throws<COMException>(() => k.BuscarFechaServidor()).Message);
            }
            finally
            {
                ServidorKWfNtran.TiempoInactividad = TimeSpan.FromMinutes(10);
            }
            k.Dispose();
        }

        [Fact]
        public void ErrorDelServidor()
        {
            KWfNtran k = Conectar();
            object parametros = null;
            object propietario = null;
            // The server's exception detail is expected to reach the caller inside a COMException
            // carrying SQLite's message.
            Assert.Contains("syntax error", Assert.Throws<COMException>(() => k.AS_Execute("EMPLEADOS", "BORRAR TODO", ref parametros, ref propietario)).Message);
            k.Dispose();
        }

        [Fact]
        public void DisposeCierraElCanal()
        {
            // Disposing a client that never connected must not throw.
            new KWfNtran().Dispose();
            KWfNtran k = Conectar();
            k.Dispose();
            // After Dispose the channel is closed, so a call is expected to fail with a
            // COMException.
            Assert.Throws<COMException>(() => k.BuscarFechaServidor());
        }
    }
}
