using System;
using System.Windows.Forms;
namespace VelraDex
{
   public class ShellContextMenuException: Exception 
   {
      public ShellContextMenuException() {}
      public ShellContextMenuException(string message) : base(message) {}
   }
   public class HookEventArgs : EventArgs
   {
      // Code of the hook that was executed
      public int HookCode;
     
      // wParam in the callback function.
      public IntPtr wParam;

      // lParam in the callback function.
      public IntPtr lParam;
   }
   internal static class ShellHelper
   {

      /// <summary>
      /// Shifting the uint form when the sign bit is set keeps the result unsigned: 0x80010002
      /// gives 0x8001, not a sign-extended value.
      /// </summary>
      public static uint HiWord(IntPtr ptr)
      {
         if (((int)ptr & 0x80000000) == 0x80000000)
            return (uint)((int)ptr) >> 16;
         else
            return (uint)((int)ptr >> 16) & 0xffff;
      }

      public static uint LoWord(IntPtr ptr)
      {
         return (uint)((int)ptr & 0xffff);
      }
      
   }
 
}
