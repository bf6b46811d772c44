/*
 * Gates folder opening behind a platform check: PlatformCanOpen returns false, and CreateOpen
 * throws instead of returning an IOpen, so callers should check first.
 */
using System;
using UnityEngine;

namespace JaltaVan.Shared
{
   static public class OpenFactory
   {
      static public bool PlatformCanOpen()
      {
         return false;
      }

      static public IOpen CreateOpen()
      {
         // Throws on every call, so no IOpen is ever returned.
         throw new Exception("Platform doesn't support open commands, try to call OpenFactory.PlatformCanOpen");
      }
   }

   public class WinOpen : IOpen
   {
      public void OpenFolderToDisplayFile(string filePath)
      {

      }
   }

   public class LinuxOpen : IOpen
   {
      public void OpenFolderToDisplayFile(string filePath)
      {

      }
   }

   public class OSXOpen : IOpen
   {
      public void OpenFolderToDisplayFile(string filePath)
      {

      }
   }
}
