/*
 * Loads one named profile from the native engine into managed objects. It always reads a
 * description, then optionally the core settings with their hotkey commands, and optionally the
 * saved desktops with the applications on them. A marshal_context holds the native form of the
 * profile name for every engine call and ends with the using block. readHotkey combines two engine
 * queries, command info and then action info, into one HotkeyCommand with its HotkeyAction. The
 * two valid flags record which parts were filled in; the load flags are only stored here, and
 * neither constructor sets them.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;

using msclr.interop;
using nviewLib;

namespace Interop
{
   /// <summary>
   /// The settings of a profile, and the flags that choose which parts of it are loaded.
   /// </summary>
   public class ProfileData
   {
       /// <summary>
       /// Leaves every field at its default: strings and lists null, flags false, numbers zero.
       /// </summary>
       public ProfileData()
       {
       }

       /// <summary>
       /// Reads a saved profile from the engine: its core settings and hotkeys with bGetCoreData,
       /// its desktops and saved applications with bGetAppData. For a profile the engine does not
       /// hold nothing is filled, both valid flags stay false and Nview.getLastError tells why.
       /// </summary>
       public unsafe ProfileData(string strProfileName, [MarshalAs(UnmanagedType.U1)] bool bGetCoreData, [MarshalAs(UnmanagedType.U1)] bool bGetAppData)
       {
           // The three buffers are reused by every engine call below. Each value is copied into a
           // managed string before the next call writes to the same buffer.
           char* szText = stackalloc char[260 /* MAX_PATH */];
           char* szCmdLine = stackalloc char[260 /* MAX_PATH */];
           char* szParameters = stackalloc char[260 /* MAX_PATH */];
           using (marshal_context context = new marshal_context())
           {
               char* szProfile;
               // The marshaler fills szProfile from strProfileName and stays on the context's
               // clean-up list until the using block disposes the context.
               context._clean_up_list.AddLast(new UnicodeStringMarshaler(&szProfile, strProfileName));

               // A zero result stops the load early, before strName is set, so the name also stays
               // null for a profile that is not found.
               if (Module1.DMGetProfileDescription(szProfile, szText, 260) == 0)
                   return;
               strName = strProfileName;
               strDescription = new string(szText);

               if (bGetCoreData)
               {
                   // Each on/off setting comes back as a number, and any nonzero value counts as
                   // enabled.
                   bMinimizeExistingApps = Module1.DMGetProfileSetting(szProfile, DM_SETTINGS.dmsMinimizeExistingApps) != 0;
                   bEdgeSnapEnabled = Module1.DMGetProfileSetting(szProfile, DM_SETTINGS.dmsEdgeSnap) != 0;
                   bWindowSpanningPreventionEnabled = Module1.DMGetProfileSetting(szProfile, DM_SETTINGS.dmsWindowSpanningPrevention) != 0;
                   bChildWindowSpanningPreventionEnabled = Module1.DMGetProfileSetting(szProfile, DM_SETTINGS.dmsChildWindowSpanningPrevention) != 0;
                   bButtonbarMaxEnabled = Module1.DMGetProfileSetting(szProfile, DM_SETTINGS.dmsButtonbarMax) != 0;
                   bButtonbarSendEnabled = Module1.DMGetProfileSetting(szProfile, DM_SETTINGS.dmsButtonbarSend) != 0;
                   bButtonbarMenuEnabled = Module1.DMGetProfileSetting(szProfile, DM_SETTINGS.dmsButtonbarMenu) != 0;
                   bSysMenuExtensionsEnabled = Module1.DMGetProfileSetting(szProfile, DM_SETTINGS.dmsSysMenuExtensions) != 0;
                   bWindowTransparentDragEnabled = Module1.DMGetProfileSetting(szProfile, DM_SETTINGS.dmsWindowTransparentDrag) != 0;
                   bPerDesktopGridlinesEnabled = Module1.DMGetProfileSetting(szProfile, DM_SETTINGS.dmsPerDesktopGridlines) != 0;
                   // These three settings are kept as their numeric values rather than reduced to
                   // flags.
                   nDialogRepositioningMonGrid = (int)Module1.DMGetProfileSetting(szProfile, DM_SETTINGS.dmsDialogRepositioningMonGrid);
                   nOpenWindowsOn = (int)Module1.DMGetProfileSetting(szProfile, DM_SETTINGS.dmsOpenWindowsOn);
                   nPixelAlign = (int)Module1.DMGetProfileSetting(szProfile, DM_SETTINGS.dmsPixelAlign);
                   bNoOffscreenOpening = Module1.DMGetProfileSetting(szProfile, DM_SETTINGS.dmsNoOffscreenOpening) != 0;
                   bTreatMosaicAsOneDisplay = Module1.DMGetProfileSetting(szProfile, DM_SETTINGS.dmsTreatMosaicAsOneDisplay) != 0;
                   bMosaicEnabled = Module1.DMGetProfileSetting(szProfile, DM_SETTINGS.dmsMosaicEnabled) != 0;
                   bModKeysForMaxClick = Module1.DMGetProfileSetting(szProfile, DM_SETTINGS.dmsModKeysForMaxClick) != 0;

                   HotkeyDataList = new List<HotkeyCommand>();
                   // Hotkeys are fetched by position, from 0 up to the count, and each engine
                   // handle is expanded by readHotkey.
                   uint hotkeyCount = Module1.HKGetProfileHotkeyCount(szProfile);
                   for (uint i = 0; i < hotkeyCount; i++)
                       HotkeyDataList.Add(readHotkey(Module1.HKGetProfileHotkey(szProfile, i)));
                   // Set only after every hotkey has been read, so a true value means both the
                   // settings and the hotkey list are filled.
                   bCoreSettingsValid = true;
               }

               if (bGetAppData)
               {
                   // The parameterless list does not query the live engine desktops, so its
                   // current-desktop index stays 0 and desktops come only from the profile.
                   m_DesktopDataList = new DesktopDataList();
                   uint desktopCount = Module1.DMGetProfileDesktopCount(szProfile);
                   for (uint i = 0; i < desktopCount; i++)
                   {
                       DesktopData dd = new DesktopData();
                       // For desktops, the second buffer receives the wallpaper path. The same
                       // buffer later holds each application's command line.
                       Module1.DMGetProfileDesktop(szProfile, i, szText, szCmdLine, 260);
                       dd.strDesktopName = new string(szText);
                       dd.strWallpaper = new string(szCmdLine);
                       // Each saved desktop gets its own empty display list, so its dump still has
                       // a list to walk.
                       dd.m_DisplayDataList = new DisplayDataList();
                       m_DesktopDataList.Add(dd);
                   }

                   // Each saved application goes to the desktop it is saved on
                   uint appCount = Module1.DMGetProfileAppCount(szProfile);
                   // Applications are read after all desktops, because each one is placed by index
                   // into m_DesktopDataList.
                   for (uint i = 0; i < appCount; i++)
                   {
                       tagRECT rect, restoreRect;
                       uint dwFlags, desktopIdx;
                       Module1.DMGetProfileApp(szProfile, i, szText, szCmdLine, szParameters, 260,
                                               &rect, &restoreRect, &dwFlags, &desktopIdx);
                       WindowData wd = new WindowData();
                       wd.m_strAppName = new string(szText);
                       wd.strCmdLine = new string(szCmdLine);
                       wd.strCmdLineParameters = new string(szParameters);
                       wd.m_Rect = Nview.NATURAL_RectFromRECT(rect);
                       wd.m_RestoreRect = Nview.NATURAL_RectFromRECT(restoreRect);
                       wd.dwWindowStateFlags = dwFlags;
                       // The saved desktop index is a position in the list built above, for
                       // example 1 for the second saved desktop, not an engine handle.
                       wd.m_desktopIdx = (int)desktopIdx;
                       wd.m_bVisibleOnAll = (dwFlags & Nview.NVIEW_APPFLAG_VOA) != 0;
                       // An application goes only into its saved desktop's list, even when its
                       // flags mark it visible on all desktops. That differs from the live
                       // DesktopDataList, which adds such windows to every desktop.
                       m_DesktopDataList[wd.m_desktopIdx].m_WindowDataVec.Add(wd);
                   }
                   bAppInfoValid = true;
               }
           }
       }

       /// <summary>
       /// The command query must come first, because it returns the hAction that the action query
       /// needs. The buffers are local, so each call gets fresh ones.
       /// </summary>
       private static unsafe HotkeyCommand readHotkey(uint hCommand)
       {
           char* szParameter = stackalloc char[260 /* MAX_PATH */];
           char* szIDName = stackalloc char[260 /* MAX_PATH */];
           char* szName = stackalloc char[260 /* MAX_PATH */];
           char* szDescription = stackalloc char[260 /* MAX_PATH */];
           uint hotkey, monGridID, uiParameter, actionID, dwParamFlags;
           void* hAction;
           ActionType actionType;
           Module1.HKGetCommandInfo(hCommand, &hotkey, &monGridID, &uiParameter, szParameter, 260, &hAction);
           Module1.HKGetActionInfo(hAction, &actionID, &dwParamFlags, &actionType, szIDName, szName, szDescription, 260);

           HotkeyCommand command = new HotkeyCommand();
           command.hCommand = hCommand;
           command.hotkey = hotkey;
           command.uiMonGridID = monGridID;
           command.szParameter = new string(szParameter);
           command.uiParameter = uiParameter;
           // Every command gets its own HotkeyAction object, even when two commands share the same
           // native action handle.
           command.action = new HotkeyAction();
           command.action.hAction = hAction;
           command.action.ActionID = actionID;
           command.action.ActionIDName = new string(szIDName);
           command.action.dwParamFlags = dwParamFlags;
           command.action.ActionName = new string(szName);
           command.action.ActionDescription = new string(szDescription);
           command.action.actionType = actionType;
           return command;
       }

       private string _strName;
       private string _strDescription;

       public string strName
       {
           set { _strName = value; }
           get { return _strName; }
       }
       public string strDescription
       {
           set { _strDescription = value; }
           get { return _strDescription; }
       }

       /// <summary>
       /// These mark which saved parts hold valid data; the bLoad fields choose what gets applied.
       /// </summary>
       public bool bCoreSettingsValid;
       /// <summary>
       /// Set only at the end of the app-data branch; it stays false when bGetAppData is false or
       /// the profile is not found.
       /// </summary>
       public bool bAppInfoValid;

       /// <summary>
       /// Neither constructor sets these three flags; callers assign them.
       /// </summary>
       public bool bLoadCoreSettings;
       public bool bLoadApps;
       public bool bLoadGrids;

       public bool bMinimizeExistingApps;
       public bool bEdgeSnapEnabled;
       public bool bWindowSpanningPreventionEnabled;
       public bool bChildWindowSpanningPreventionEnabled;
       public bool bButtonbarMaxEnabled;
       public bool bButtonbarSendEnabled;
       public bool bButtonbarMenuEnabled;
       public bool bSysMenuExtensionsEnabled;
       public bool bWindowTransparentDragEnabled;
       public bool bPerDesktopGridlinesEnabled;
       public int nDialogRepositioningMonGrid;
       public int nOpenWindowsOn;
       public int nPixelAlign;
       public bool bNoOffscreenOpening;
       public bool bTreatMosaicAsOneDisplay;
       public bool bMosaicEnabled;
       public bool bModKeysForMaxClick;
       /// <summary>
       /// Desktops and hotkeys are stored as part of the profile.
       /// </summary>
       public DesktopDataList m_DesktopDataList;
       /// <summary>
       /// Null unless the core-data branch ran; it is empty when the profile has no hotkeys.
       /// </summary>
       public List<HotkeyCommand> HotkeyDataList;
    };
}
