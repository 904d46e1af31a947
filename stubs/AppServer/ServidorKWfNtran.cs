// Stand-in for the application server, which can't be had here: a small working IKWfNtranWCF service
// on net.tcp, over an in-memory SQLite database seeded from datos.sql.
namespace AppServer
{
    using System;
    using System.Data;
    using System.IO;
    using System.ServiceModel;
    using Mono.Data.Sqlite;
    using KWfNtranBD.ServiceReference;

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class ServidorKWfNtran : IKWfNtranWCF
    {
        public static TimeSpan TiempoInactividad { get; set; } = TimeSpan.FromMinutes(10);
        static SqliteConnection conexion;
        DateTime ultimaLlamada = DateTime.Now; string codUsuario; string codEmpresa;

        public static ServiceHost IniciarServidor(int puerto)
        {
            conexion = new SqliteConnection("Data Source=:memory:");
            conexion.Open();
            Comando(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "datos.sql"))).ExecuteNonQuery();
            ServiceHost host = new ServiceHost(typeof(ServidorKWfNtran));
            host.AddServiceEndpoint(typeof(IKWfNtranWCF), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + puerto + "/KWfNtranWCF");
            host.Open();
            return host;
        }

        static void Main(string[] args)
        {
            if (args.Length > 1)
                TiempoInactividad = TimeSpan.FromSeconds(int.Parse(args[1]));
            ServiceHost host = IniciarServidor(int.Parse(args[0]));
            Console.WriteLine("Servidor en el puerto " + args[0] + "; Enter para terminar");
            Console.ReadLine();
            host.Close();
        }

        static SqliteCommand Comando(string sql, params object[] valores)
        {
            SqliteCommand comando = new SqliteCommand(sql, conexion);
            for (int i = 0; i < valores.Length; i++)
                comando.Parameters.AddWithValue("@p" + i, valores[i]);
            return comando;
        }

        static DataTable Llenar(string proveedor, string sql, params object[] valores)
        {
            DataTable tabla = new DataTable(proveedor);
            lock (conexion)
                new SqliteDataAdapter(Comando(sql, valores)).Fill(tabla);
            return tabla;
        }

        static object[] Filas(string sql, params object[] valores)
        {
            DataTable tabla = Llenar("FILAS", sql, valores);
            object[] filas = new object[tabla.Rows.Count];
            for (int i = 0; i < filas.Length; i++)
                filas[i] = Array.ConvertAll(tabla.Rows[i].ItemArray, valor => valor is DBNull ? null : valor);
            return filas;
        }

        static string Xml(DataTable tabla)
        {
            StringWriter escritor = new StringWriter();
            tabla.WriteXml(escritor, XmlWriteMode.WriteSchema);
            return escritor.ToString();
        }

        void VerificarSesion()
        {
            if (DateTime.Now - ultimaLlamada > TiempoInactividad)
            {
                OperationContext.Current.Channel.Abort();
                throw new TimeoutException("El tiempo de inactividad ha sido superado");
            }
            ultimaLlamada = DateTime.Now;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            VerificarSesion();
            object[] filas = Filas("SELECT COD_USUA, TIP_USUA FROM USUARIOS WHERE COD_USUA = @p0 AND CLA_USUA = @p1", pDataIN[0], pDataIN[1]);
            if (filas.Length == 0)
            {
                pDataOUT = new object[0];
                pStError = "Usuario o clave incorrectos";
                return 1;
            }
            pDataOUT = (object[])filas[0];
            codUsuario = (string)pDataOUT[0];
            pStError = "";
            return 0;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            VerificarSesion();
            codEmpresa = Convert.ToString(pDataIN[0]);
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            VerificarSesion();
            Filas("INSERT INTO SALIDAS (COD_PROG, COD_USUA, COD_EMPR, FEC_SALI) VALUES (@p0, @p1, @p2, @p3)", pStCodProg, codUsuario, codEmpresa, DateTime.Now);
        }

        public DateTime BuscarFechaServidor()
        {
            VerificarSesion();
            return DateTime.Now;
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            VerificarSesion();
            pDataOUT = new object[pArrPrograma.Length];
            for (int i = 0; i < pArrPrograma.Length; i++)
            {
                object[] filas = Filas("SELECT PATH_PROG FROM PROGRAMAS WHERE COD_PROG = @p0", pArrPrograma[i]);
                pDataOUT[i] = filas.Length == 0 ? "" : string.Join(" ", ((object[])filas[0])[0], pStParams, pStTipUsua, pStCodUsua);
            }
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            VerificarSesion();
            try
            {
                pDataOUT = Filas((string)pDataIN[0]);
                pStError = "";
                return 0;
            }
            catch (SqliteException ex)
            {
                pDataOUT = new object[0];
                pStError = ex.Message;
                return 1;
            }
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            VerificarSesion();
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            VerificarSesion();
            return pDataIN.Length;
        }

        public object AS_GetProviderNames()
        {
            VerificarSesion();
            return string.Join(";", Array.ConvertAll(Filas("SELECT name FROM sqlite_master WHERE type = 'table' ORDER BY name"), fila => ((object[])fila)[0]));
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            VerificarSesion();
            DataTable tabla = Llenar(ProviderName, CommandText != "" ? CommandText : "SELECT * FROM " + ProviderName);
            while (Count >= 0 && tabla.Rows.Count > Count)
                tabla.Rows.RemoveAt(Count);
            RecsOut = tabla.Rows.Count;
            return Xml(tabla);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            VerificarSesion();
            DataTable tabla = new DataTable(ProviderName);
            lock (conexion)
                new SqliteDataAdapter(Comando("SELECT * FROM " + ProviderName)).FillSchema(tabla, SchemaType.Source);
            StringWriter escritor = new StringWriter();
            tabla.WriteXmlSchema(escritor);
            return escritor.ToString();
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            VerificarSesion();
            return Xml(Llenar(ProviderName, "SELECT * FROM " + ProviderName + " WHERE rowid = @p0", Row));
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            VerificarSesion();
            DataSet datos = new DataSet();
            lock (conexion)
            {
                SqliteDataAdapter adaptador = new SqliteDataAdapter(Comando("SELECT * FROM " + ProviderName));
                SqliteCommandBuilder constructor = new SqliteCommandBuilder(adaptador);
                adaptador.FillSchema(datos, SchemaType.Source, ProviderName);
                datos.ReadXml(new StringReader((string)Delta), XmlReadMode.DiffGram);
                adaptador.ContinueUpdateOnError = true;
                adaptador.Update(datos, ProviderName);
            }
            ErrorCount = datos.Tables[ProviderName].GetErrors().Length;
            if (ErrorCount == 0)
                return null;
            StringWriter escritor = new StringWriter();
            datos.GetChanges().WriteXml(escritor, XmlWriteMode.DiffGram);
            return escritor.ToString();
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            VerificarSesion();
            lock (conexion)
                Comando(CommandText).ExecuteNonQuery();
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            VerificarSesion();
            return string.Join(";", Data);
        }
    }
}
