// Starts the stand-in for the WeChat servers (see WeixinServer.cs):
//   mono WeixinServer.exe [port] [data file]
// port 7780 and accounts.txt beside the program unless given.
using System;
using System.IO;
using System.Threading;

namespace WeixinServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 7780;
            string data = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "accounts.txt");
            WeixinServer server = new WeixinServer(File.ReadAllLines(data));
            server.Start(port);
            Console.WriteLine("WeChat stand-in listening on http://127.0.0.1:" + port + "/ with " + data);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
