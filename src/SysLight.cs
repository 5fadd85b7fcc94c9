/*
 * Sets the Windows display gamma through the GDI gamma ramp API. It builds one 256-entry curve,
 * uses it for red, green and blue, and applies it to the whole-screen device context.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

public class SysLight
{
    [DllImport("gdi32.dll")]
    public static extern int GetDeviceGammaRamp(IntPtr hDC, ref RAMP lpRamp);

    [DllImport("gdi32.dll")]
    public static extern int SetDeviceGammaRamp(IntPtr hDC, ref RAMP lpRamp);

    [DllImport("user32.dll")]
    private static extern IntPtr GetDC(IntPtr hWnd);

    private RAMP ramp;

    // The Gamma Ramp structure with arrays
    // that conform to the Windows API
    public struct RAMP
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
        public UInt16[] Red;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
        public UInt16[] Green;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
        public UInt16[] Blue;
    }

    /// <summary>
    /// Entry i is ((i+1)/256)^(gamma/10) scaled to 0..65535; gamma 10 gives a straight line with
    /// entry 127 at 32768, and a larger gamma darkens mid-tones. Entry 0 stays 0 because the loop
    /// starts at 1.
    /// </summary>
    public void SetGamma(int gamma)
    {
        ramp.Red = new UInt16[256];
        ramp.Green = new UInt16[256];
        ramp.Blue = new UInt16[256];
        for (int i = 1; i < 256; i++)
        {
            ramp.Red[i] = ramp.Green[i] = ramp.Blue[i] =
                (ushort)(Math.Min(65535,
                (Math.Max(0, (Math.Pow((i + 1) / 256.0, (gamma * 0.1))) * 65535 + 0.5))));
        }
        // GetDC with a zero handle returns the device context for the entire screen.
        SetDeviceGammaRamp(GetDC(IntPtr.Zero), ref ramp);
    }

}
