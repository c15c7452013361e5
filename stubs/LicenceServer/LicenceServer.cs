// Stand-in for the shop's licence server, which can't be had here. It listens on this machine,
// reads each posted form and always refuses the code: a licence check stays in force.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Web;

public static class LicenceServer
{
    const int Port = 8719;

    public static void Main()
    {
        var listener = new TcpListener(IPAddress.Loopback, Port);
        listener.Start();
        Console.WriteLine("Licence server stand-in listening on 127.0.0.1:" + Port);
        Serve(listener);
    }

    //Answers every request, whatever its address, with HTTP 200 and a refusal.
    public static void Serve(TcpListener listener)
    {
        while (true)
        {
            using (TcpClient client = listener.AcceptTcpClient())
            using (NetworkStream stream = client.GetStream())
            {
                var reader = new StreamReader(stream, Encoding.ASCII);
                string line = reader.ReadLine();
                int length = 0;
                while (!string.IsNullOrEmpty(line = reader.ReadLine()))
                {
                    if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
                    {
                        length = int.Parse(line.Substring(15));
                    }
                }
                var body = new char[length];
                reader.ReadBlock(body, 0, length);
                Console.WriteLine("Refused licence_key " + HttpUtility.ParseQueryString(new string(body))["licence_key"]);

                string answer = "{\"status\":\"error\",\"message\":\"Licence key not valid\"}";
                byte[] response = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: application/json\r\nContent-Length: " + answer.Length + "\r\nConnection: close\r\n\r\n" + answer);
                stream.Write(response, 0, response.Length);
            }
        }
    }
}
