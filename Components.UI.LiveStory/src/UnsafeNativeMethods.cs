/*
 * Declares the entry points of a native teleprompter library, together with the callback
 * signatures that the library calls back into. teleprompter_create returns an opaque instance
 * handle, and every other function takes that handle as its first argument. Most functions come in
 * get/set pairs for one setting: play state, speed, shuttle speed, cursor, flips, clip progress
 * and wait progress. Strings cross as UTF-16 because of CharSet.Unicode. Bool results are read as
 * a single byte through MarshalAs I1.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Components.UI.LiveStory
{
    /// <summary>
    /// Drops the runtime's per-call security stack walk for unmanaged code, so any code that can
    /// reach this internal class calls straight into the native library.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    internal static class UnsafeNativeMethods
    {
        /// <summary>
        /// Registers three managed callbacks along with two strings. The caller must keep the
        /// delegate instances referenced for as long as the native instance can call them;
        /// otherwise the garbage collector may free the marshalled thunks.
        /// </summary>
        [DllImport("Processing.Teleprompter.x64.dll",
                    CallingConvention = CallingConvention.Cdecl,
                    CharSet = CharSet.Unicode,
                    ExactSpelling = true)]
        internal static extern IntPtr teleprompter_create(PositionChangedCallback p_pos_callback,
                                                           PageChangedCallback p_page_callback,
                                                           ShuttleControlCallback p_shuttleCallback,
                                                           String p_ndiname,
                                                           String p_groups);

        /// <summary>
        /// Takes the handle that teleprompter_create returned.
        /// </summary>
        [DllImport("Processing.Teleprompter.x64.dll",
            CallingConvention = CallingConvention.Cdecl,
            CharSet = CharSet.Unicode,
            ExactSpelling = true)]
        internal static extern IntPtr teleprompter_destroy(
            IntPtr p_instance);


        /// <summary>
        /// MarshalAs I1 reads the result as one byte, the size of a C++ bool, instead of the
        /// four-byte BOOL that is the default for bool returns.
        /// </summary>
        [DllImport("Processing.Teleprompter.x64.dll",
            CallingConvention = CallingConvention.Cdecl,
            CharSet = CharSet.Unicode,
            ExactSpelling = true)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool teleprompter_get_error(
            IntPtr p_instance);

        /// <summary>
        /// Takes a base image name and a page count. The result is read as a one-byte bool.
        /// </summary>
        [DllImport("Processing.Teleprompter.x64.dll",
                    CallingConvention = CallingConvention.Cdecl,
                    CharSet = CharSet.Unicode,
                    ExactSpelling = true)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool teleprompter_load(
            IntPtr p_instance,
            string p_base_image_name,
            int num_pages);



        /// <summary>
        /// Read side of the play state, returned as a one-byte bool.
        /// </summary>
        [DllImport("Processing.Teleprompter.x64.dll",
                    CallingConvention = CallingConvention.Cdecl,
                    CharSet = CharSet.Unicode,
                    ExactSpelling = true)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool teleprompter_get_play(IntPtr p_instance);

        /// <summary>
        /// The bool argument is also marshalled as a single byte here, matching
        /// teleprompter_get_play.
        /// </summary>
        [DllImport("Processing.Teleprompter.x64.dll",
                    CallingConvention = CallingConvention.Cdecl,
                    CharSet = CharSet.Unicode,
                    ExactSpelling = true)]
        internal static extern void teleprompter_set_play(IntPtr p_instance, [MarshalAs(UnmanagedType.I1)] bool new_state);

        /// <summary>
        /// EntryPoint sets the exported symbol that is looked up, so the C# method name does not
        /// have to match the export. ExactSpelling stops any search for A or W suffixed names.
        /// </summary>
        [DllImport("Processing.Teleprompter.x64.dll",
                    EntryPoint = "teleproteleprompter_get_speed",
                    CallingConvention = CallingConvention.Cdecl,
                    CharSet = CharSet.Unicode,
                    ExactSpelling = true)]
        internal static extern float teleprompter_get_speed(IntPtr p_instance);

        /// <summary>
        /// Speed crosses as a 32-bit float, the same type teleprompter_get_speed returns.
        /// </summary>
        [DllImport("Processing.Teleprompter.x64.dll",
                    CallingConvention = CallingConvention.Cdecl,
                    CharSet = CharSet.Unicode,
                    ExactSpelling = true)]
        internal static extern void teleprompter_set_speed(IntPtr p_instance, float speed);

        /// <summary>
        /// As with teleprompter_get_speed, the symbol resolved is the EntryPoint string, not the
        /// method name.
        /// </summary>
        [DllImport("Processing.Teleprompter.x64.dll",
            EntryPoint = "teleproteleprompter_get_shuttle_speed",
            CallingConvention = CallingConvention.Cdecl,
            CharSet = CharSet.Unicode,
            ExactSpelling = true)]
        internal static extern float teleprompter_get_shuttle_speed(IntPtr p_instance);

        /// <summary>
        /// Shuttle speed uses the same float type as the plain speed setter.
        /// </summary>
        [DllImport("Processing.Teleprompter.x64.dll",
            CallingConvention = CallingConvention.Cdecl,
            CharSet = CharSet.Unicode,
            ExactSpelling = true)]
        internal static extern void teleprompter_set_shuttle_speed(IntPtr p_instance, float speed);

        /// <summary>
        /// The offset is a 64-bit long, the same width as the position that PositionChangedCallback
        /// reports.
        /// </summary>
        [DllImport("Processing.Teleprompter.x64.dll",
                    CallingConvention = CallingConvention.Cdecl,
                    CharSet = CharSet.Unicode,
                    ExactSpelling = true)]
        internal static extern void teleprompter_set_position(IntPtr p_instance, long offset);

        /// <summary>
        /// Takes the instance handle and a single flag.
        /// </summary>
        [DllImport("Processing.Teleprompter.x64.dll",
                    CallingConvention = CallingConvention.Cdecl,
                    CharSet = CharSet.Unicode,
                    ExactSpelling = true)]
        internal static extern void teleprompter_set_cursor_right(IntPtr p_instance, bool right);

        /// <summary>
        /// The cursor position is a 32-bit int, the same type teleprompter_set_cursor_pos takes.
        /// </summary>
        [DllImport("Processing.Teleprompter.x64.dll",
                    CallingConvention = CallingConvention.Cdecl,
                    CharSet = CharSet.Unicode,
                    ExactSpelling = true)]
        internal static extern int teleprompter_get_cursor_pos(IntPtr p_instance);

        /// <summary>
        /// Writes the value that teleprompter_get_cursor_pos reads back.
        /// </summary>
        [DllImport("Processing.Teleprompter.x64.dll",
                    CallingConvention = CallingConvention.Cdecl,
                    CharSet = CharSet.Unicode,
                    ExactSpelling = true)]
        internal static extern void teleprompter_set_cursor_pos(IntPtr p_instance, int pos);


        /// <summary>
        /// Cursor visibility is returned as a one-byte bool.
        /// </summary>
        [DllImport("Processing.Teleprompter.x64.dll",
                    CallingConvention = CallingConvention.Cdecl,
                    CharSet = CharSet.Unicode,
                    ExactSpelling = true)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool teleprompter_get_cursor_visible(IntPtr p_instance);

        /// <summary>
        /// Setter paired with teleprompter_get_cursor_visible.
        /// </summary>
        [DllImport("Processing.Teleprompter.x64.dll",
                    CallingConvention = CallingConvention.Cdecl,
                    CharSet = CharSet.Unicode,
                    ExactSpelling = true)]
        internal static extern void teleprompter_set_cursor_visible(IntPtr p_instance, bool visible);

        /// <summary>
        /// Horizontal flip state, read as a one-byte bool.
        /// </summary>
        [DllImport("Processing.Teleprompter.x64.dll",
                    CallingConvention = CallingConvention.Cdecl,
                    CharSet = CharSet.Unicode,
                    ExactSpelling = true)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool teleprompter_get_horiz_flip(IntPtr p_instance);

        /// <summary>
        /// Setter paired with teleprompter_get_horiz_flip.
        /// </summary>
        [DllImport("Processing.Teleprompter.x64.dll",
                    CallingConvention = CallingConvention.Cdecl,
                    CharSet = CharSet.Unicode,
                    ExactSpelling = true)]
        internal static extern void teleprompter_set_horiz_flip(IntPtr p_instance, bool flip);

        /// <summary>
        /// Vertical flip state, read as a one-byte bool.
        /// </summary>
        [DllImport("Processing.Teleprompter.x64.dll",
                    CallingConvention = CallingConvention.Cdecl,
                    CharSet = CharSet.Unicode,
                    ExactSpelling = true)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool teleprompter_get_vert_flip(IntPtr p_instance);

        /// <summary>
        /// Setter paired with teleprompter_get_vert_flip.
        /// </summary>
        [DllImport("Processing.Teleprompter.x64.dll",
                    CallingConvention = CallingConvention.Cdecl,
                    CharSet = CharSet.Unicode,
                    ExactSpelling = true)]
        internal static extern void teleprompter_set_vert_flip(IntPtr p_instance, bool flip);

        /// <summary>
        /// Takes a 32-bit int limit, while positions elsewhere are 64-bit longs.
        /// </summary>
        [DllImport("Processing.Teleprompter.x64.dll",
                    CallingConvention = CallingConvention.Cdecl,
                    CharSet = CharSet.Unicode,
                    ExactSpelling = true)]
        internal static extern void teleprompter_set_max_offset(IntPtr p_instance, int max_offset);

        /// <summary>
        /// Takes only the instance handle and returns nothing.
        /// </summary>
        [DllImport("Processing.Teleprompter.x64.dll",
                    CallingConvention = CallingConvention.Cdecl,
                    CharSet = CharSet.Unicode,
                    ExactSpelling = true)]
        internal static extern void teleprompter_layout_changed(IntPtr p_instance);

        //set clip progress methods
        [DllImport("Processing.Teleprompter.x64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool teleprompter_get_clip_progress_visible(IntPtr p_instance);

        /// <summary>
        /// Setter paired with teleprompter_get_clip_progress_visible.
        /// </summary>
        [DllImport("Processing.Teleprompter.x64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        internal static extern void teleprompter_set_clip_progress_visible(IntPtr p_instance, bool visible);

        /// <summary>
        /// Progress crosses as a float; DDRInfo likewise rounds its clip progress, which lies
        /// between 0 and 1, to single precision.
        /// </summary>
        [DllImport("Processing.Teleprompter.x64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        internal static extern void teleprompter_set_clip_progress(IntPtr p_instance, float prog);

        /// <summary>
        /// Read side of teleprompter_set_clip_progress.
        /// </summary>
        [DllImport("Processing.Teleprompter.x64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        internal static extern float teleprompter_get_clip_progress(IntPtr p_instance);

        //set wait progress methods
        [DllImport("Processing.Teleprompter.x64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool teleprompter_get_wait_progress_visible(IntPtr p_instance);

        /// <summary>
        /// Setter paired with teleprompter_get_wait_progress_visible.
        /// </summary>
        [DllImport("Processing.Teleprompter.x64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        internal static extern void teleprompter_set_wait_progress_visible(IntPtr p_instance, bool visible);

        /// <summary>
        /// Wait progress uses the same float form as clip progress.
        /// </summary>
        [DllImport("Processing.Teleprompter.x64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        internal static extern void teleprompter_set_wait_progress(IntPtr p_instance, float prog);

        /// <summary>
        /// Read side of teleprompter_set_wait_progress.
        /// </summary>
        [DllImport("Processing.Teleprompter.x64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        internal static extern float teleprompter_get_wait_progress(IntPtr p_instance);

        /// <summary>
        /// No UnmanagedFunctionPointer attribute is given, so the default convention applies; on
        /// x64 there is only one calling convention.
        /// </summary>
        public delegate void PositionChangedCallback(long position);

        /// <summary>
        /// Receives a page index and a raw address of a BGRA buffer, which uses four bytes per
        /// pixel. Rows are stride bytes apart, so pixel (x, y) starts at y * stride + x * 4. For
        /// example, with xres 1920 each row needs at least 7680 bytes.
        /// </summary>
        public delegate int PageChangedCallback(
            int page,
            IntPtr p_bgra_buffer,
            int xres,
            int yres,
            int stride);

        /// <summary>
        /// The fixed-width UInt32 and UInt16 parameters match 32-bit and 16-bit native integers.
        /// </summary>
        public delegate void ShuttleControlCallback(
            Boolean Status,
            UInt32 Event,
            UInt16 Type,
            UInt16 DeviceNumber);
    }
}
