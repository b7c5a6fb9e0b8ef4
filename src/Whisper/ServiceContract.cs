using System;
using System.IO;
using System.Threading.Tasks;

namespace Whisper {
   /// <summary>
   /// The activation server's wire format. Each message is a frame: a 32-bit little-endian length,
   /// then that many bytes, of which the first is a code and the rest the payload. A request's code
   /// names the request; a response's code is ok, with the licence bytes, or refused, with the
   /// server's UTF-8 text.
   /// </summary>
   static class ServiceContract {
      public const int port=4471;

      public const byte anonEvaluationRequest=1;
      public const byte ok=0;
      public const byte refused=1;

      /// <summary>
      /// Identifies the machine to the server.
      /// </summary>
      public struct Token {
         public readonly byte[] machineId;

         public Token(byte[] machineId) {
            this.machineId=machineId;
         }
      }

      public static Task writeFrame(Stream stream,byte code,byte[] payload) {
         var frame=new byte[5+payload.Length];
         BitConverter.GetBytes(1+payload.Length).CopyTo(frame,0);
         frame[4]=code;
         payload.CopyTo(frame,5);
         return stream.WriteAsync(frame,0,frame.Length);
      }

      /// <summary>
      /// Returns the code and payload, or null when the stream ends before a frame starts.
      /// </summary>
      public static async Task<byte[]> readFrame(Stream stream) {
         var header=await readExactly(stream,4);
         if(header==null)
            return null;
         return await readExactly(stream,BitConverter.ToInt32(header,0)) ?? throw new EndOfStreamException();
      }

      static async Task<byte[]> readExactly(Stream stream,int length) {
         var bytes=new byte[length];
         for(int done=0;done<length;){
            int n=await stream.ReadAsync(bytes,done,length-done);
            if(n==0 && done==0)
               return null;
            if(n==0)
               throw new EndOfStreamException();
            done+=n;
         }
         return bytes;
      }
   }
}
