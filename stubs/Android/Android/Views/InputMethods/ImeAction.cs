// Stand-in for Android.Views.InputMethods.ImeAction and ImeFlags, an editor's return key.
using System;

namespace Android.Views.InputMethods
{
    [Flags]
    public enum ImeAction
    {
        Unspecified = 0,
        None = 1,
        Go = 2,
        Search = 3,
        Send = 4,
        Next = 5,
        Done = 6,
        ImeMaskAction = 0xff,
    }

    [Flags]
    public enum ImeFlags
    {
        NoFullscreen = 0x2000000,
    }
}
