/*
 * Holds a named mutex for the process lifetime so that only one copy runs. The static constructor
 * takes it on first use, and unlock hands it over for a while.
 */
using System;
using System.Threading;

namespace WhisperActivate {
   static class SingleInstanceCheck {
      const string mutexName="bfb1c7ef-993a-453b-a1a2-3ef24d4b041b";

      public static readonly bool isSingleInstance;

      public static Unlock unlock() {
         return new Unlock(mutex);
      }

      public readonly ref struct Unlock {
         readonly Mutex mutex;

         public Unlock(Mutex mutex) {
            mutex.ReleaseMutex();
            this.mutex=mutex;
         }

         public void Dispose() {
            if(!mutex.WaitOne(200))
               throw new TimeoutException();
         }
      }

      static bool createMutex(string name,out Mutex mutex) {
         bool isNew;
         mutex=new Mutex(true,name,out isNew);
         if(isNew)
            return true;
         // An existing mutex may already be free, for example while an instance relaunches
         // elevated, so a short wait can still win ownership.
         if(mutex.WaitOne(17))
            return true;
         return false;
      }

      static readonly Mutex mutex;

      static SingleInstanceCheck() {
         isSingleInstance=createMutex(mutexName,out mutex);
      }
   }
}
