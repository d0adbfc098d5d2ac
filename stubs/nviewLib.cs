// Stand-in for the desktop-manager engine's type library: only the enum members that
// the Interop code names. The engine itself can't run here.
namespace nviewLib
{
    /// <summary>
    /// Ids of the engine's settings, kept by the engine and by each saved profile.
    /// </summary>
    public enum DM_SETTINGS
    {
        dmsMinimizeExistingApps = 0,
        dmsEdgeSnap = 1,
        dmsPerDesktopGridlines = 2,
        dmsWindowSpanningPrevention = 3,
        dmsChildWindowSpanningPrevention = 4,
        dmsButtonbarMax = 5,
        dmsButtonbarSend = 6,
        dmsButtonbarMenu = 7,
        dmsSysMenuExtensions = 8,
        dmsWindowTransparentDrag = 9,
        dmsDialogRepositioningMonGrid = 10,
        dmsOpenWindowsOn = 11,
        dmsPixelAlign = 12,
        dmsNoOffscreenOpening = 13,
        dmsTreatMosaicAsOneDisplay = 14,
        dmsMosaicEnabled = 15,
        dmsModKeysForMaxClick = 16,
    }

    public enum DMAssocMode
    {
        dmamForceNoAssoc = 0,
    }

    /// <summary>
    /// The group a hotkey action belongs to.
    /// </summary>
    public enum ActionType
    {
        atSystem = 0,
        atDesktop = 1,
        atWindow = 2,
        atMonitor = 3,
        atApp = 4,
        atMiscellaneous = 5,
    }
}
