/*
 * Opens a TCP connection to the activation server under a time limit and wraps it in an
 * ActivationClient, which writes one framed request per call and turns the framed reply into
 * licence bytes or an exception with the server's text.
 */
using System;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Whisper {
   static class WhisperFactory {
      /// <summary>
      /// Fails when no connection is made within msConnectTimeout milliseconds.
      /// </summary>
      public static async Task<ActivationClient> connectToServer(string host,int msConnectTimeout) {
         var tcp=new TcpClient();
         try {
            var connect=tcp.ConnectAsync(host,ServiceContract.port);
            // If the delay finishes first, the attempt counts as timed out and the catch below
            // closes the socket.
            if(await Task.WhenAny(connect,Task.Delay(msConnectTimeout))!=connect)
               throw new TimeoutException("The activation server "+host+" did not answer.");
            await connect;
            return new ActivationClient(tcp);
         } catch {
            // Closing on any failure means only a connected TcpClient leaves this method.
            tcp.Close();
            throw;
         }
      }
   }

   class ActivationClient {
      readonly TcpClient tcp;

      public ActivationClient(TcpClient tcp) {
         this.tcp=tcp;
      }

      /// <summary>
      /// Returns the licence bytes; a refusal fails with the server's text as the Message.
      /// </summary>
      public Task<byte[]> anonEvaluation(ref ServiceContract.Token token) {
         return request(ServiceContract.anonEvaluationRequest,token.machineId);
      }

      async Task<byte[]> request(byte code,byte[] payload) {
         var stream=tcp.GetStream();
         await ServiceContract.writeFrame(stream,code,payload);
         var response=await ServiceContract.readFrame(stream) ?? throw new ApplicationException("The activation server closed the connection.");
         // Byte 0 is the code and body is the rest, so a six-byte frame gives a five-byte body.
         var body=new byte[response.Length-1];
         Array.Copy(response,1,body,0,body.Length);
         if(response[0]!=ServiceContract.ok)
            throw new ApplicationException(Encoding.UTF8.GetString(body));
         return body;
      }
   }
}
