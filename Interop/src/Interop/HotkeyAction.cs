/*
 * Describes hotkey actions and the commands bound to them. HotkeyAction sorts its action by
 * actionType into desktop, window or miscellaneous groups, and reads four parameter kinds from
 * bits of dwParamFlags. HotkeyCommand holds one bound hotkey with its parameters and action, and
 * forwards enabling, disabling and removal to Module1.
 */
using System;
using System.Runtime.InteropServices;

namespace Interop
{
   public class HotkeyAction
   {
      /// <summary>
      /// This opaque pointer is only stored and returned here, and it can be used only in unsafe
      /// code.
      /// </summary>
      private unsafe void* _hAction;
      private UInt32 _actionID;
      private string _actionIDName;
      private UInt32 _dwParamFlags;
      private string _actionName;
      private string _actionDescription;

      unsafe public void* hAction
      {
         set { _hAction = value; }
         get { return _hAction; }
      }
      public UInt32 ActionID
      {
         set { _actionID = value; }
         get { return _actionID; }
      }
      public string ActionIDName
      {
         set { _actionIDName = value; }
         get { return _actionIDName; }
      }
      public UInt32 dwParamFlags
      {
         set { _dwParamFlags = value; }
         get { return _dwParamFlags; }
      }
      public string ActionName
      {
          set { _actionName = value; }
          get { return _actionName; }
      }
      public string ActionDescription
      {
          set { _actionDescription = value; }
          get { return _actionDescription; }
      }

       public nviewLib.ActionType actionType;

       /// <summary>
       /// The bool result is marshaled as one byte for native callers, and the same holds for the
       /// other Is methods.
       /// </summary>
       [return:MarshalAs(UnmanagedType.U1)]
       public bool IsDesktopHotkey()
       {
          // The three group tests share no actionType value, so at most one of them is true. Any
          // value outside these six makes all three return false.
          return actionType == nviewLib.ActionType.atSystem
                 || actionType == nviewLib.ActionType.atDesktop;
       }
       [return:MarshalAs(UnmanagedType.U1)]
       public bool IsWindowHotkey()
       {
          return actionType == nviewLib.ActionType.atWindow
                 || actionType == nviewLib.ActionType.atMonitor
                 || actionType == nviewLib.ActionType.atApp;
       }
       [return:MarshalAs(UnmanagedType.U1)]
       public bool IsMiscellaneousHotkey()
       {
          return actionType == nviewLib.ActionType.atMiscellaneous;
       }

       /// <summary>
       /// The parameter kinds sit in the low four bits: app in bit 0, desktop in bit 1, monitor in
       /// bit 2 and profile in bit 3. For example, dwParamFlags 0x5 makes IsParamApp and
       /// IsParamMonitor true and the other two false.
       /// </summary>
       [return:MarshalAs(UnmanagedType.U1)]
       public bool IsParamApp()
       {
          return ( dwParamFlags & ( 1 << 0 ) ) != 0;
       }
       [return:MarshalAs(UnmanagedType.U1)]
       public bool IsParamDesktop()
       {
          return ( dwParamFlags & ( 1 << 1 ) ) != 0;
       }
       [return:MarshalAs(UnmanagedType.U1)]
       public bool IsParamMonitor()
       {
          return ( dwParamFlags & ( 1 << 2 ) ) != 0;
       }
       [return:MarshalAs(UnmanagedType.U1)]
       public bool IsParamProfile()
       {
          return ( dwParamFlags & ( 1 << 3 ) ) != 0;
       }
   }

   public class HotkeyCommand
   {
      private UInt32 _hCommand;
      private UInt32 _hotkey;
      private UInt32 _uiMonGridID;
      private string _szParameter;
      private UInt32 _uiParameter;
      private HotkeyAction _action;

      /// <summary>
      /// This is static, so it switches hotkey handling on as a whole by calling Module1.HKEnable
      /// with 1. disableHotkeys passes 0 instead.
      /// </summary>
      public static void enableHotkeys()
      {
         Module1.HKEnable( 1 );
      }
      public static void disableHotkeys()
      {
         Module1.HKEnable( 0 );
      }

      /// <summary>
      /// Passes the stored hCommand, so that handle must be set before this is called.
      /// </summary>
      public unsafe void remove()
      {
         Module1.HKRemove( hCommand );
      }

      public UInt32 hCommand
      {
         set { _hCommand = value; }
         get { return _hCommand; }
      }
      public UInt32 hotkey
      {
         set { _hotkey = value; }
         get { return _hotkey; }
      }
      public UInt32 uiMonGridID
      {
         set { _uiMonGridID = value; }
         get { return _uiMonGridID; }
      }
      public string szParameter
      {
         set { _szParameter = value; }
         get { return _szParameter; }
      }
      public UInt32 uiParameter
      {
         set { _uiParameter = value; }
         get { return _uiParameter; }
      }
      public HotkeyAction action
      {
          set { _action = value; }
          get { return _action; }
      }
   }
}
