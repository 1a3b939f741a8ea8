// Stand-in for Android.Text.InputTypes, the kind of text an editor takes.
using System;

namespace Android.Text
{
    [Flags]
    public enum InputTypes
    {
        ClassText = 0x1,
        ClassNumber = 0x2,
        TextVariationUri = 0x10,
        TextVariationEmailAddress = 0x20,
        TextFlagAutoCorrect = 0x8000,
        TextFlagNoSuggestions = 0x80000,
    }
}
