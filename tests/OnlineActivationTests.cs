/*
 * Runs the activation client against the ActivationServer program's serve loop on the loopback
 * address, checking that a refusal arrives as an exception with the server's text and that
 * connecting fails in time when nothing listens.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Whisper;
using Xunit;

namespace WhisperActivate.Tests {
   // One class, so that the stand-in server is never running during the no-server test.
   public class OnlineActivationTests {
      [Fact]
      public async Task evaluateIsRefusedWithTheServersText() {
         var listener=new TcpListener(IPAddress.Loopback,ServiceContract.port);
         listener.Start();
         var serving=ActivationServer.Program.serve(listener);
         try {
            var mid=LicenseUtils.machineIdBytes();
            var client=await WhisperFactory.connectToServer("localhost",2048);
            var token=new ServiceContract.Token(mid);

            var ex=await Assert.ThrowsAnyAsync<Exception>(() => client.anonEvaluation(ref token));

            Assert.Equal("This activation server issues no licences.",ex.Message);
         } finally {
            // Stopping the listener makes the pending accept throw, so serve returns and awaiting
            // it cannot hang.
            listener.Stop();
            await serving;
         }
      }

      [Fact]
      public async Task connectToServerFailsWithinTheTimeoutWhenNoServerRuns() {
         var watch=Stopwatch.StartNew();

         await Assert.ThrowsAnyAsync<Exception>(() => WhisperFactory.connectToServer("localhost",2048));

         // The 3000 ms bound leaves room above the 2048 ms connect timeout.
         Assert.InRange(watch.ElapsedMilliseconds,0,3000);
      }
   }
}
