// Stand-in for the Android.Views flags and enums that windows and views take.
using System;

namespace Android.Views
{
    /// <summary>
    /// Each enum carries only a few of Android's members, under Android's values.
    /// </summary>
    [Flags]
    public enum GravityFlags
    {
        Bottom = 80,
    }

    public enum WindowFeatures
    {
        NoTitle = 1,
    }

    [Flags]
    public enum WindowManagerFlags
    {
        DimBehind = 0x2,
        NotTouchable = 0x10,
        TranslucentStatus = 0x4000000,
        TranslucentNavigation = 0x8000000,
    }

    [Flags]
    public enum SoftInput
    {
        StateAlwaysVisible = 5,
    }

    [Flags]
    public enum StatusBarVisibility
    {
        Visible = 0,
        Hidden = 1,
    }

    [Flags]
    public enum SystemUiFlags
    {
        HideNavigation = 0x2,
        Fullscreen = 0x4,
        LayoutStable = 0x100,
        LayoutHideNavigation = 0x200,
        LayoutFullscreen = 0x400,
        ImmersiveSticky = 0x1000,
    }
}
