// Plays the part of the DataSnap client program that loads KWfNtran over COM.
// Arguments: host, port, user and password of the application server.
namespace Example
{
    using System;
    using KWfNtranBD;

    class Program
    {
        static void Main(string[] args)
        {
            KWfNtran servidor = new KWfNtran();
            // Points the client at the application server's host and port before the login.
            servidor.Set_Appserver(args[0], args[1]);
            object datos;
            string error;
            // ProgramLogin returns 1 when the login fails, with the reason in error.
            if (servidor.ProgramLogin(new object[] { args[2], args[3] }, out datos, out error) == 1)
            {
                Console.WriteLine(error);
                return;
            }
            Console.WriteLine("Fecha del servidor: " + servidor.BuscarFechaServidor());
            Console.WriteLine("Proveedores: " + servidor.AS_GetProviderNames());
            int registros;
            // The empty Params goes in as DBNull, and a Count of -1 below asks for every row.
            object parametros = DBNull.Value;
            object propietario = null;
            Console.WriteLine(servidor.AS_GetRecords("EMPLEADOS", -1, out registros, 0, null, ref parametros, ref propietario));
            servidor.EjecutarSQL(new object[] { "SELECT COD_EMPL, NOM_EMPL FROM EMPLEADOS" }, out datos, out error);
            // Each element of datos is one row, its column values in SELECT order.
            foreach (object[] fila in (object[])datos)
                Console.WriteLine(string.Join(" ", fila));
            servidor.Dispose();
        }
    }
}
