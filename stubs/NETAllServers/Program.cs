// Stand-in for the crew application server NETAllServers (not part of this repository).
// It serves every Dalbenor.Remoting type client-activated over a TCP channel bound to 127.0.0.1,
// so each "new X()" in the site gets its own object here, and keeps its data in memory, loaded
// from the XML files of a data folder.
//
//   mono NETAllServers.exe [port] [data folder]      (defaults: 8086, ../../data beside the exe)
using System;
using System.Collections;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;

namespace NETAllServers
{
    public class Program
    {
        public static void Main(string[] psArgs)
        {
            int iPort = psArgs.Length > 0 ? Convert.ToInt32(psArgs[0]) : 8086;
            string sDataDir = psArgs.Length > 1 ? psArgs[1]
                : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../data");
            Store.Load(sDataDir);

            IDictionary props = new Hashtable();
            props["port"] = iPort;
            props["bindTo"] = "127.0.0.1";
            ChannelServices.RegisterChannel(new TcpChannel(props, null, null), false);
            foreach (Type type in typeof(Program).Assembly.GetTypes())
            {
                if (type.Namespace == "Dalbenor.Remoting" && type.IsPublic && !type.IsAbstract)
                {
                    RemotingConfiguration.RegisterActivatedServiceType(type);
                }
            }
            Console.WriteLine("NETAllServers stand-in listening on 127.0.0.1:" + iPort + ", data " + Path.GetFullPath(sDataDir));
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }
    }
}
