using System.Collections.Generic;
using System.Windows;

using nviewLib;

namespace Interop
{
   /// <summary>
   /// The settings of a profile, and the flags that choose which parts of it are loaded.
   /// </summary>
   public class ProfileData
   {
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
       public bool bAppInfoValid;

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
       public List<HotkeyCommand> HotkeyDataList;
    };
}
