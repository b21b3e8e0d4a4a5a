// Stand-in for the more-games server: serves MoreGames/ beside this file. The HTTP proxy setting
// points the game's requests for moregames.example at it.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;

public static class MoreGamesServer {
  static HttpListener listener;

  public static void Start() {
    if (listener != null) return;
    TcpListener free = new TcpListener(IPAddress.Loopback, 0);
    free.Start();
    int port = ((IPEndPoint)free.LocalEndpoint).Port;
    free.Stop();
    listener = new HttpListener();
    listener.Prefixes.Add("http://+:" + port + "/");
    listener.Start();
    HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + port);
    string root = AppContext.BaseDirectory + "stubs/moregames";
    Task.Run(() => {
      while (true) {
        HttpListenerContext context = listener.GetContext();
        string file = root + context.Request.Url.AbsolutePath;
        if (File.Exists(file)) context.Response.OutputStream.Write(File.ReadAllBytes(file));
        else context.Response.StatusCode = 404;
        context.Response.Close();
      }
    });
  }
}
