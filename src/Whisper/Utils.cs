using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using Microsoft.Win32;

namespace Whisper {
   static class IntExt {
      /// <summary>
      /// "1 software licence", "3 software licences".
      /// </summary>
      public static string pluralString(this int count,string noun) {
         return count+" "+noun+(count==1 ? "" : "s");
      }
   }

   static class EnumDescriptions {
      /// <summary>
      /// Maps each value of T to the text of its [Description] attribute.
      /// </summary>
      public static Dictionary<T,string> dictionary<T>() where T:struct,Enum {
         var result=new Dictionary<T,string>();
         foreach(var field in typeof(T).GetFields(BindingFlags.Public|BindingFlags.Static)){
            var attr=(DescriptionAttribute)Attribute.GetCustomAttribute(field,typeof(DescriptionAttribute));
            result[(T)field.GetValue(null)]=attr.Description;
         }
         return result;
      }
   }

   static class RegistryExt {
      /// <summary>
      /// The REG_DWORD value, or null when it is not stored.
      /// </summary>
      public static int? getDword(RegistryKey key,string name) {
         return key.GetValue(name) as int?;
      }

      public static void setDword(RegistryKey key,string name,int value) {
         key.SetValue(name,value,RegistryValueKind.DWord);
      }
   }
}
