// Stand-in for the Kactus application server KNmCesanWCF, the maker's server that can't be had here.
// It answers from each call's input and keeps the providers' data in memory.
using System;
using System.ServiceModel;
using KNmCesanBD.ServiceReference;

namespace KNmCesanWCF
{
    public class Program
    {
        public static ServiceHost Abrir(int puerto)
        {
            ServiceHost host = new ServiceHost(typeof(ServicioKNmCesan));
            host.AddServiceEndpoint(typeof(IKNmCesanWCF), new NetTcpBinding(SecurityMode.Transport),
                "net.tcp://localhost:" + puerto + "/KNmCesanWCF");
            host.Open();
            return host;
        }

        static void Main(string[] args)
        {
            int puerto = args.Length > 0 ? int.Parse(args[0]) : 8523;
            ServiceHost host = Abrir(puerto);
            Console.WriteLine("KNmCesanWCF escuchando en net.tcp://localhost:" + puerto + "/KNmCesanWCF; Enter para terminar");
            Console.ReadLine();
            host.Close();
        }
    }
}
