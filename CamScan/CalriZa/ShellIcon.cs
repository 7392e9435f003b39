/*
 * Declares bit-flag and size enums for shell image lists and icon states; none holds logic.
 */
using System;
using System.Windows.Media.Animation;

namespace CalriZa
{
/// <summary>
/// Flags lets these values combine by bitwise OR, for example ILS_GLOW | ILS_ALPHA gives 0x9.
/// </summary>
[Flags]
public enum ImageListDrawStateConstants
{
	ILS_NORMAL = 0x0,
	ILS_GLOW = 0x1,
	ILS_SHADOW = 0x2,
	ILS_SATURATE = 0x4,
	ILS_ALPHA = 0x8
}

public enum SysImageListSize
{
	largeIcons = 0x0,
	smallIcons = 0x1,
	extraLargeIcons = 0x2,
	jumbo = 0x4
}

#region lpIcon_States

[Flags]
public enum ShellIconStateConstants
{
	ShellIconStateNormal = 0x0,
	ShellIconStateLinkOverlay = 0x8000,
	ShellIconStateSelected = 0x10000,
	ShellIconStateOpen = 2,
	ShellIconAddOverlays = 32
}
#endregion

}
