// Does the Kactus client's part: creates the COM object KNmCesanBD.KNmCesan and calls it.
using System;
using KNmCesanBD;

namespace Cliente
{
    /// <summary>
    /// Needs server, service, user and password in that order; with fewer than four arguments only
    /// the usage line is printed.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            if (args.Length < 4)
            {
                Console.WriteLine("Uso: Cliente.exe servidor servicio usuario clave");
                return;
            }
            // The using block disposes the COM object on every exit from it, including the return
            // after a refused login.
            using (KNmCesan servidor = new KNmCesan())
            {
                servidor.Set_Appserver(args[0], args[1]);
                object datos;
                string error;
                int login = servidor.ProgramLogin(new object[] { args[2], args[3] }, out datos, out error);
                Console.WriteLine("ProgramLogin: " + login);
                // A result of 1 is taken as a refused login, and error then holds the reason to
                // print.
                if (login == 1)
                {
                    Console.WriteLine(error);
                    return;
                }
                Console.WriteLine("Fecha del servidor: " + servidor.BuscarFechaServidor());
                int errores, registros;
                object owner = "", parametros = DBNull.Value;
                servidor.AS_ApplyUpdates("Clientes", new byte[] { 1, 2, 3, 4 }, -1, out errores, ref owner);
                // Reads back the packet just written under "Clientes"; the cast below assumes it
                // arrives as a byte array, printed as hex such as 01-02-03-04.
                object paquete = servidor.AS_GetRecords("Clientes", -1, out registros, 0, "", ref parametros, ref owner);
                Console.WriteLine("Paquete leído: " + BitConverter.ToString((byte[])paquete));
                Console.WriteLine("Proveedores: " + servidor.AS_GetProviderNames());
            }
        }
    }
}
