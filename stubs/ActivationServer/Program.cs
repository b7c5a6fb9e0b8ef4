// Stand-in for the activation server, which cannot be had here. It is a licence server, so it
// refuses every request and never sends licence bytes.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Whisper;

namespace ActivationServer {
   public static class Program {
      const string refusal="This activation server issues no licences.";

      /// <summary>
      /// Listens on the loopback address, on the port given or the one the tool connects to.
      /// </summary>
      static void Main(string[] args) {
         var port=args.Length>0 ? int.Parse(args[0]) : ServiceContract.port;
         var listener=new TcpListener(IPAddress.Loopback,port);
         listener.Start();
         Console.WriteLine("Activation server stand-in listening on 127.0.0.1:"+port);
         serve(listener).Wait();
      }

      /// <summary>
      /// Answers connections until accepting fails, as when the listener is stopped.
      /// </summary>
      public static async Task serve(TcpListener listener) {
         while(true){
            TcpClient client;
            try {
               client=await listener.AcceptTcpClientAsync();
            } catch(Exception) {
               return;
            }
            var unused=answer(client);
         }
      }

      static async Task answer(TcpClient client) {
         using(client){
            var stream=client.GetStream();
            while(await ServiceContract.readFrame(stream)!=null)
               await ServiceContract.writeFrame(stream,ServiceContract.refused,Encoding.UTF8.GetBytes(refusal));
         }
      }
   }
}
