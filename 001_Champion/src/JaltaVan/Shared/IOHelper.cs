/*
 * Implements IIOHelper's file check by passing the given path straight to File.Exists.
 */
using System.IO;
using TelteRex.LitJson;
using UnityEngine;

namespace JaltaVan.Shared
{
   public class IOHelper : IIOHelper
   {
      public IOHelper()
      {
      }

      public bool FileExists(string file)
      {
         return File.Exists(file);
      }
   }
}
