/*
 * Wraps two Windows calls. One reads the width of a vertical scroll bar from user32. The other
 * renders a COM object that implements IViewObject into a GDI+ image. GetImage clears the image to
 * the background colour, borrows a device context from the image's Graphics, asks the object to
 * draw its content aspect into a rectangle sized to the image, and hands the device context back
 * in a finally block.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace SOLRANEX.Utilities
{
    public static class NativeMethods
    {
        private const int SM_CXVSCROLL = 2;
        [DllImport("user32.dll")]
        public static extern int GetSystemMetrics(int smIndex);
        /// <summary>
        /// SM_CXVSCROLL asks Windows for the width, in pixels, of a vertical scroll bar.
        /// </summary>
        public static int GetSystemMetrics()
        {
            return GetSystemMetrics(SM_CXVSCROLL);
        }
        public static void GetImage(object obj, Image destination, Color backgroundColor)
        {
            using (Graphics destinationGraphics = Graphics.FromImage(destination))
            {
                IntPtr hdc = IntPtr.Zero;
                // Right and Bottom take the image's width and height, so the drawing rectangle
                // covers the whole destination.
                Rect renderBounds = new Rect() { Right = destination.Width, Bottom = destination.Height };
                // Clearing must come before GetHdc, because GDI+ rejects drawing calls on a
                // Graphics while its device context is checked out.
                destinationGraphics.Clear(backgroundColor);
                try
                {
                    hdc = destinationGraphics.GetHdc();
                    (obj as IViewObject).Draw(
                    (uint)DVASPECT.DVASPECT_CONTENT,
                    -1,
                    IntPtr.Zero,
                    IntPtr.Zero,
                    IntPtr.Zero,
                    hdc,
                    ref renderBounds,
                    IntPtr.Zero,
                    IntPtr.Zero,
                    0);
                }
                finally
                {
                    // hdc stays zero if GetHdc threw, so release happens only for a context that
                    // was obtained. If obj is not an IViewObject, the cast gives null and Draw
                    // throws, but the context is still released.
                    if (hdc != IntPtr.Zero)
                        destinationGraphics.ReleaseHdc(hdc);
                }
            }
        }
        [ComImport, Guid("0000010d-0000-0000-C000-000000000046"),
            InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IViewObject
        {
            void Draw([MarshalAs(UnmanagedType.U4)] UInt32 dwAspect,
            int lindex, IntPtr pvAspect, [In] IntPtr ptd,
            IntPtr hdcTargetDev, IntPtr hdcDraw,
            [MarshalAs(UnmanagedType.Struct)] ref Rect lprcBounds,
            [In] IntPtr lprcWBounds, IntPtr pfnContinue,
            [MarshalAs(UnmanagedType.U4)] UInt32 dwContinue);
        }
    }
}
