/*
 * Declares the static state and the native entry points that the managed side uses to reach native
 * bitmap, OpenGL texture, image-file, preview-device, swscale, Win32 and C/C++ runtime code. Every
 * method is extern: most are bound through DllImport, and the rest are marked
 * MethodImplOptions.Unmanaged so their bodies live in native code. Arguments and results are raw
 * pointers that the runtime passes through without copying or tracking, so a caller must keep the
 * memory alive and pinned for the whole call. Many native types come as groups named Init, Copy
 * and Destroy that take a pointer to storage the caller supplies and return the same pointer type.
 * The static fields carry FixedAddressValueType, so their addresses stay stable for the
 * application domain's lifetime and a pointer to one can be handed to native code. Warning 0105,
 * the duplicate-using warning, is silenced here and restored after the class.
 */
#pragma warning disable 0105
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using std;
using j;
using NativeLayouts;
using FrameWork.Bitmaps;
using FrameWork;
using FrameWork.OpenGL;
using Components.LiveSet.Preview;
using System.Security;
using System.Diagnostics.Eventing.Reader;
using Utilities.LiveSet.Compiler;

internal partial class Module1 
{
	/// <summary>
	/// FixedAddressValueType allocates the field once per application domain at an address the
	/// garbage collector never moves, so an address taken with &amp; can be stored by native code
	/// and stays valid. Like every static int here, it reads 0 until something assigns it.
	/// </summary>
	[FixedAddressValueType]
	internal static int PendingFlags;
	/// <summary>
	/// PrimaryProgress, SecondaryProgress, TertiaryProgress and QuaternaryProgress share the type
	/// j.Progress and identical attributes, so only the field name at each use site tells them
	/// apart; mixing two of them up is not a compile error.
	/// </summary>
	[FixedAddressValueType]
	internal static j.Progress PrimaryProgress;
	[FixedAddressValueType]
	internal static j.Progress SecondaryProgress;
	/// <summary>
	/// An int that starts at 0. In C#'s default unchecked context, incrementing past int.MaxValue
	/// wraps to int.MinValue rather than throwing, so any count kept here that can run long needs
	/// its own bound.
	/// </summary>
	[FixedAddressValueType]
	internal static int RetryCount;
	/// <summary>
	/// A C# bool occupies one byte and starts as false. Native code that writes to it through its
	/// fixed address should store only 0 or 1, the same one-byte layout that the U1 marshalling of
	/// the bool parameters below expects.
	/// </summary>
	[FixedAddressValueType]
	internal static bool IsInitialized;
	[FixedAddressValueType]
	internal static j.Progress TertiaryProgress;
	[FixedAddressValueType]
	internal static j.Progress QuaternaryProgress;
	/// <summary>
	/// A pointer to an array of parameterless unmanaged function pointers, typed
	/// delegate*&lt;void&gt;*. It pairs by name with __onexitbegin_app_domain and
	/// __exit_list_size_app_domain, and it is null until assigned.
	/// </summary>
	[FixedAddressValueType]
	internal static unsafe delegate*<void>* __onexitend_app_domain;
	/// <summary>
	/// An untyped native pointer that the runtime does not track. Whoever stores a pointer here
	/// also decides when the memory behind it is released; after that, the field still holds the
	/// old address until it is cleared.
	/// </summary>
	[FixedAddressValueType]
	internal static unsafe void* ContextHandle;
	[FixedAddressValueType]
	internal static int ContextStatus;
	/// <summary>
	/// Unsigned 64-bit, so it is never negative, and it reads zero until set. Subtracting 1 from
	/// zero wraps to ulong.MaxValue in unchecked code, so loops that count it down must test for
	/// zero first.
	/// </summary>
	[FixedAddressValueType]
	internal static ulong __exit_list_size_app_domain;
	/// <summary>
	/// In C#, subtracting two delegate*&lt;void&gt;* values gives a count of elements, not bytes.
	/// On a 64-bit process each function pointer is 8 bytes, so an end pointer 24 bytes past this
	/// one gives end - begin = 3.
	/// </summary>
	[FixedAddressValueType]
	internal static unsafe delegate*<void>* __onexitbegin_app_domain;

	/// <summary>
	/// Windows DecodePointer reverses EncodePointer for the current process. Decoding a value that
	/// was never encoded in this process yields a meaningless pointer, so every input must come
	/// from EncodePointer. ReliabilityContract with Cer.Success lets the call appear inside a
	/// constrained execution region, where it is declared not to fail or corrupt state.
	/// </summary>
	[DllImport("KERNEL32.dll", EntryPoint = "DecodePointer")]
	[SuppressUnmanagedCodeSecurity]
	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	public static extern unsafe void* DecodePointer(void* _Ptr);

	/// <summary>
	/// Windows EncodePointer mixes the pointer with a per-process value. The result is only
	/// meaningful when passed to DecodePointer in the same process, and encoding null does not
	/// yield null, so null tests belong on the decoded value. SuppressUnmanagedCodeSecurity skips
	/// the runtime's stack-walk permission check on each call.
	/// </summary>
	[DllImport("KERNEL32.dll", EntryPoint = "EncodePointer")]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SuppressUnmanagedCodeSecurity]
	[SecurityCritical]
	public static extern unsafe void* EncodePointer(void* _Ptr);

	/// <summary>
	/// Releases the reference that a C++ std::exception_ptr object at p0 holds; __ExceptionPtrCopy
	/// copies one such object into another. SetLastError = true, used on every DllImport here,
	/// makes the marshaller save the thread's last Win32 error right after the call so
	/// Marshal.GetLastWin32Error can read it.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void __ExceptionPtrDestroy(void* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void delete(void* p0, ulong p1);

	/// <summary>
	/// The C++ runtime copy for std::exception message data: p0 is the source and p1 the
	/// destination. The destination then holds its own copy, which __std_exception_destroy releases
	/// when that copy owns its text.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void __std_exception_copy(__std_exception_data* p0, __std_exception_data* p1);

	/// <summary>
	/// Copies the std::exception_ptr at p1 into p0 and adds a reference. Each copy therefore needs
	/// its own __ExceptionPtrDestroy, or the captured exception is never freed.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void __ExceptionPtrCopy(void* p0, void* p1);

	/// <summary>
	/// Sized array delete. As with delete, the ulong is a byte count that must match the original
	/// allocation.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void DeleteArray(void* p0, ulong p1);

	/// <summary>
	/// Frees the message text in an __std_exception_data only when that record owns it. A record
	/// filled by __std_exception_copy therefore needs this call once, and a second call on the same
	/// record is not expected.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void __std_exception_destroy(__std_exception_data* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void SystemErrorDestroy(std.system_error* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe std.system_error* SystemErrorCopy(std.system_error* p0, std.system_error* p1);

	/// <summary>
	/// Returns a _Cvtvec pointer for the locale described by p0. _Mbrtowc takes a _Cvtvec pointer
	/// as its last argument, so a value obtained here is of the kind it expects.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe _Cvtvec* LocinfoGetConversion(std._Locinfo* p0, _Cvtvec* p1);

	/// <summary>
	/// Returns UTF-16 text typed as ushort* rather than char*. Both are 16-bit units, so casting
	/// the result to char* lets new string(char*) read it up to its terminating zero.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe ushort* LocinfoGetWideDays(std._Locinfo* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe ushort* LocinfoGetWideMonths(std._Locinfo* p0);

	/// <summary>
	/// ProcampGet1 through ProcampGet9, together with ProcampSet1 through ProcampSet9, are nine
	/// get/set pairs on the same input_settings_procamp_type pointer. Each Get returns a float, and
	/// only the digit tells the pairs apart, so using the wrong digit compiles cleanly and reads or
	/// writes a different setting.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe float ProcampGet1(FrameWork.Data.Switcher.input_settings_procamp_type* p0);

	/// <summary>
	/// Takes the settings pointer plus the new value. C# float is IEEE single precision, like C
	/// float, so a value such as 0.1 is held as 0.100000001 and an exact equality check after a
	/// round trip can fail.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ProcampSet1(FrameWork.Data.Switcher.input_settings_procamp_type* p0, float p1);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe float ProcampGet2(FrameWork.Data.Switcher.input_settings_procamp_type* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ProcampSet2(FrameWork.Data.Switcher.input_settings_procamp_type* p0, float p1);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe float ProcampGet3(FrameWork.Data.Switcher.input_settings_procamp_type* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ProcampSet3(FrameWork.Data.Switcher.input_settings_procamp_type* p0, float p1);

	/// <summary>
	/// Same float-returning shape as the other Procamp getters. The pointer must stay valid and
	/// pinned for the call, because the native side reads through it directly.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe float ProcampGet4(FrameWork.Data.Switcher.input_settings_procamp_type* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ProcampSet4(FrameWork.Data.Switcher.input_settings_procamp_type* p0, float p1);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe float ProcampGet5(FrameWork.Data.Switcher.input_settings_procamp_type* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ProcampSet5(FrameWork.Data.Switcher.input_settings_procamp_type* p0, float p1);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe float ProcampGet6(FrameWork.Data.Switcher.input_settings_procamp_type* p0);

	/// <summary>
	/// Same shape as the other Procamp setters. Passing null for p0 gives the native side nothing
	/// to write into, so callers check the settings pointer before any Set call.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ProcampSet6(FrameWork.Data.Switcher.input_settings_procamp_type* p0, float p1);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe float ProcampGet7(FrameWork.Data.Switcher.input_settings_procamp_type* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ProcampSet7(FrameWork.Data.Switcher.input_settings_procamp_type* p0, float p1);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe float ProcampGet8(FrameWork.Data.Switcher.input_settings_procamp_type* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ProcampSet8(FrameWork.Data.Switcher.input_settings_procamp_type* p0, float p1);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe float ProcampGet9(FrameWork.Data.Switcher.input_settings_procamp_type* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ProcampSet9(FrameWork.Data.Switcher.input_settings_procamp_type* p0, float p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe Eigen.@internal.all_t* EigenAllInit(Eigen.@internal.all_t* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void TbarDataDestroy(Processing.Switcher.device_state.tbar_data* p0);

	/// <summary>
	/// Returns a one-byte C++ bool, hence MarshalAs U1. Without it, C# would marshal the result as
	/// a four-byte Win32 BOOL and read three extra bytes, so stray bits there could turn a native
	/// false into true.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool ImageAccessIsValid(Components.LiveSet.Preview.image_access* p0);

	/// <summary>
	/// Copies between two objects of the same Eigen type and returns a pointer of that type. Both
	/// pointers must refer to fully constructed objects.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe Eigen.@internal.fm* EigenFmCopy(Eigen.@internal.fm* p0, Eigen.@internal.fm* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe Eigen.symbolic.lx* EigenLxInit(Eigen.symbolic.lx* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void StdKwDestroy(std.kw* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe std.kw* StdKwCopy(std.kw* p0, std.kw* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void StdHrDestroy(std.hr* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe std.hr* StdHrInit(std.hr* p0);

	/// <summary>
	/// An overload of StdHrInit that takes a second pointer. C# selects it by argument count, so
	/// passing two pointers calls this version, not the one-argument form.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe std.hr* StdHrInit(std.hr* p0, std.hr* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void StdOaBufferDestroy(std.oa._Bxty* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void StdObBufferDestroy(std.ob._Bxty* p0);

	/// <summary>
	/// The third argument is an Eigen fm struct passed by value. Its bytes are copied onto the
	/// call, so anything the native side changes in that copy never reaches the caller's variable.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe Eigen.symbolic.yh* EigenYgEvaluate(Eigen.symbolic.yg* p0, Eigen.symbolic.yh* p1, Eigen.@internal.fm p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe Eigen.@internal.fm* EigenFmInit(Eigen.@internal.fm* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe std.oa* StdOaInit(std.oa* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe std.ob* StdObInit(std.ob* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void OverlayDataDestroy(Processing.Switcher.device_state.overlay_data* p0);

	/// <summary>
	/// Copy for overlay_data, returning a pointer of the same type; OverlayDataDestroy is its
	/// counterpart for the same type. Both objects passed in must point at overlay_data storage
	/// that stays valid for the call.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe Processing.Switcher.device_state.overlay_data* OverlayDataCopy(Processing.Switcher.device_state.overlay_data* p0, Processing.Switcher.device_state.overlay_data* p1);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe Processing.Switcher.device_state.tbar_data* TbarDataCopy(Processing.Switcher.device_state.tbar_data* p0, Processing.Switcher.device_state.tbar_data* p1);

	/// <summary>
	/// BorderGetFirst and BorderGetSecond each read an int through the same border pointer. Neither
	/// changes the border, as far as their signatures show, since both return a value and take no
	/// output argument.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int BorderGetFirst(Processing.Switcher.border* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int BorderGetSecond(Processing.Switcher.border* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe Processing.Switcher.procamp_2* Procamp2Copy(Processing.Switcher.procamp_2* p0, Processing.Switcher.procamp_2* p1);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int MeshGetCount(Processing.Switcher.mesh* p0);

	/// <summary>
	/// Processing.Switcher.@string is a native type; the @ only escapes the keyword. It is not
	/// System.String, so a C# string cannot be passed here directly.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe Processing.Switcher.@string* SwitcherStringCopy(Processing.Switcher.@string* p0, Processing.Switcher.@string* p1);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void SwitcherStringDestroy(Processing.Switcher.@string* p0);

	/// <summary>
	/// Unlike the other Copy declarations, this one returns void, so the result has to be read from
	/// whichever parser argument the native side writes into.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void UrlParserCopy(Processing.NDI.Plugins.Lib.URL.parser* p0, Processing.NDI.Plugins.Lib.URL.parser* p1);

	/// <summary>
	/// C runtime routine that reports an invalid parameter and terminates the process. It never
	/// returns, even though C# sees an ordinary void method, so code after a call is never reached.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void _invalid_parameter_noinfo_noreturn();

	/// <summary>
	/// Returns the size in bytes of the storage a caught C++ exception needs for the register and
	/// unregister calls below. That storage must be at least this large.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int __CxxQueryExceptionSize();

	/// <summary>
	/// Raises a C++ exception with object p0 described by throw information p1, and does not return
	/// normally. Passing null for both rethrows the exception currently being handled.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void _CxxThrowException(void* p0, _s__ThrowInfo* p1);

	/// <summary>
	/// Returns nonzero when the exception record at p0 is a rethrow of the current C++ exception,
	/// and zero otherwise.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int __CxxDetectRethrow(void* p0);

	/// <summary>
	/// Ends the handling of a C++ exception that __CxxRegisterExceptionObject began. The same
	/// storage pointer goes to both calls, and each register call needs exactly one matching
	/// unregister.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void __CxxUnregisterExceptionObject(void* p0, int p1);

	/// <summary>
	/// Decides whether a native exception matches a C++ catch clause, with p1 describing the catch
	/// type. The int result is a structured exception filter value: 1 runs the handler and 0
	/// continues the search.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);

	/// <summary>
	/// The four-int overload of NativeBitmapInit; the one-argument overload also exists. C# chooses
	/// between them purely by argument count.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe FrameWork.Bitmaps.NativeBitmap* NativeBitmapInit(FrameWork.Bitmaps.NativeBitmap* p0, int p1, int p2, int p3, int p4);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void NativeBitmapDestroy(FrameWork.Bitmaps.NativeBitmap* p0);

	/// <summary>
	/// Takes a pixel_bgra_u8 pointer; a second overload takes another NativeBitmap pointer. C# has
	/// no implicit conversion between these typed pointers, so passing the wrong one is a compile
	/// error rather than a silent mismatch.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void NativeBitmapCopyFrom(FrameWork.Bitmaps.NativeBitmap* p0, FrameWork.Bitmaps.pixel_bgra_u8* p1);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe FrameWork.Communication3.implementation.address* AddressCopy(FrameWork.Communication3.implementation.address* p0, FrameWork.Communication3.implementation.address* p1);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void AddressDestroy(FrameWork.Communication3.implementation.address* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int VideoMessageGetValue(FrameWork.Communication3.video.message* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe FrameWork.Data.Switcher.input_settings_cropping_type* CroppingCopy(FrameWork.Data.Switcher.input_settings_cropping_type* p0, FrameWork.Data.Switcher.input_settings_cropping_type* p1);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void CroppingDestroy(FrameWork.Data.Switcher.input_settings_cropping_type* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe FrameWork.Data.HardwareCodecs.stream_out_uyvy_settings* UyvySettingsCopy(FrameWork.Data.HardwareCodecs.stream_out_uyvy_settings* p0, FrameWork.Data.HardwareCodecs.stream_out_uyvy_settings* p1);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void UyvySettingsDestroy(FrameWork.Data.HardwareCodecs.stream_out_uyvy_settings* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ResourceDestroy(FrameWork.OpenGL.resource.resource* p0);

	/// <summary>
	/// Takes narrow 8-bit text as sbyte*. A C# string is UTF-16 and is not converted automatically
	/// here, so callers must first build a zero-terminated byte buffer, for example with
	/// Marshal.StringToHGlobalAnsi, and free it after the call.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ReportText(sbyte* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void NativeCheck();

	/// <summary>
	/// C++ operator new, escaped with @ because new is a C# keyword. The ulong is a byte count, the
	/// 64-bit size_t. The standard operator new reports failure by throwing std::bad_alloc rather
	/// than returning null, and a block from it goes back through delete with the same size.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* @new(ulong p0);

	/// <summary>
	/// Another one-byte bool result. The U1 marshalling reads exactly the byte that C++ bool uses.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool LensFlareRenderIsValid(Components.LiveSet.Preview.lens_flare_render* p0);

	/// <summary>
	/// One of several ImageAccessAssign overloads, each taking a different source pointer type. C#
	/// picks the overload whose pointer type matches the argument exactly.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ImageAccessAssign(Components.LiveSet.Preview.image_access* p0, FrameWork.Bitmaps.NativeBitmap* p1);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ImageAccessAssign(Components.LiveSet.Preview.image_access* p0, FrameWork.OpenGL.resource.resource* p1);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int __CxxRegisterExceptionObject(void* p0, void* p1);

	/// <summary>
	/// C runtime calloc returns count times size bytes, all zeroed, or null on failure, including
	/// when the product overflows. For example, calloc(1920 * 1080, 4) asks for 8,294,400 bytes.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* calloc(ulong p0, ulong p1);

	/// <summary>
	/// Converts at most p2 bytes of multibyte text at p1 into one UTF-16 unit at p0, using the
	/// shift state at p3 and the conversion data at p4. It returns the bytes consumed, 0 for a null
	/// character, and a negative value for an invalid or incomplete sequence.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int _Mbrtowc(char* p0, sbyte* p1, ulong p2, _Mbstatet* p3, _Cvtvec* p4);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe FrameWork.OpenGL.texture_base.gl_info* TextureBaseGetInfo(FrameWork.OpenGL.texture_base* p0);

	/// <summary>
	/// OpenGL glTexSubImage2D takes target, level, xoffset, yoffset, width, height, format, type
	/// and pixels. It overwrites a rectangle of a texture that glTexImage2D has already defined,
	/// without reallocating it. A rectangle reaching outside that image raises GL_INVALID_VALUE and
	/// changes nothing.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void glTexSubImage2D(uint p0, int p1, int p2, int p3, int p4, int p5, uint p6, uint p7, void* p8);

	/// <summary>
	/// OpenGL glPixelStorei sets pixel transfer state such as row alignment. The default unpack
	/// alignment is 4, so a 3-pixel-wide RGB byte row of 9 bytes is read as if padded to 12 unless
	/// the alignment is set to 1 before uploading.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void glPixelStorei(uint p0, int p1);

	/// <summary>
	/// OpenGL glTexImage2D allocates storage for the texture bound to the target and fills it from
	/// data; null data allocates storage without uploading anything. A 1920 by 1080 RGBA
	/// unsigned-byte image needs 1920 * 1080 * 4 = 8,294,400 bytes at data.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void glTexImage2D(uint p0, int p1, int p2, int p3, int p4, int p5, uint p6, uint p7, void* p8);

	/// <summary>
	/// C runtime _wfopen takes a UTF-16 path and mode; C# char matches Windows wchar_t. A string
	/// pinned with fixed yields a zero-terminated char*. It returns null on failure, and every
	/// non-null result must be closed with fclose.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe _iobuf* _wfopen(char* p0, char* p1);

	/// <summary>
	/// FloatBitmapInit takes storage for an axb plus four ints. The row, width and height accessors
	/// below work on the same axb pointer, and FloatBitmapRow hands out rows typed as
	/// pixel_bgra_f32.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe FrameWork.Bitmaps.axb* FloatBitmapInit(FrameWork.Bitmaps.axb* p0, int p1, int p2, int p3, int p4);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void FloatBitmapDestroy(FrameWork.Bitmaps.axb* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int FloatBitmapGetWidth(FrameWork.Bitmaps.axb* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int FloatBitmapGetHeight(FrameWork.Bitmaps.axb* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int NativeBitmapGetPitch(FrameWork.Bitmaps.NativeBitmap* p0);

	/// <summary>
	/// NativeBitmapAt has two overloads, one with one int and one with two ints, both returning a
	/// pixel_bgra_u8 pointer. The returned pointer refers into the bitmap's own memory, so it is
	/// valid only while that bitmap is alive.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe FrameWork.Bitmaps.pixel_bgra_u8* NativeBitmapAt(FrameWork.Bitmaps.NativeBitmap* p0, int p1);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe FrameWork.Bitmaps.pixel_bgra_u8* NativeBitmapAt(FrameWork.Bitmaps.NativeBitmap* p0, int p1, int p2);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int ClampInt(int p0, int p1, int p2);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void TextureMappedDestroy(FrameWork.OpenGL.texture_mapped* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe FrameWork.OpenGL.texture_mapped* TextureMappedInit(FrameWork.OpenGL.texture_mapped* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void TextureMappedCreate(FrameWork.OpenGL.texture_mapped* p0, uint p1, int p2, int p3, int p4);

	/// <summary>
	/// ArrayAllInit has three overloads: one from a resource and a UTF-16 name, one from a resource
	/// file, and one from six ints. Each takes the same array_all storage first and returns it, and
	/// C# picks the overload by argument types and count.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe FrameWork.OpenGL.array_all* ArrayAllInit(FrameWork.OpenGL.array_all* p0, FrameWork.OpenGL.resource.resource* p1, char* p2);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe FrameWork.OpenGL.array_all* ArrayAllInit(FrameWork.OpenGL.array_all* p0, FrameWork.OpenGL.resource.@file* p1);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe FrameWork.OpenGL.array_all* ArrayAllInit(FrameWork.OpenGL.array_all* p0, int p1, int p2, int p3, int p4, int p5, int p6);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ArrayAllDestroy(FrameWork.OpenGL.array_all* p0);

	/// <summary>
	/// The size is returned as a 64-bit ulong for the int selector p1. Converting it to int for
	/// indexing can overflow silently in unchecked code for sizes above int.MaxValue.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe ulong ArrayAllGetSize(FrameWork.OpenGL.array_all* p0, int p1);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int ArrayAllGetDimensionX(FrameWork.OpenGL.array_all* p0, int p1);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int ArrayAllGetDimensionY(FrameWork.OpenGL.array_all* p0, int p1);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int ArrayAllGetDimensionZ(FrameWork.OpenGL.array_all* p0, int p1);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int ArrayAllGetCount(FrameWork.OpenGL.array_all* p0);

	/// <summary>
	/// ArrayAllGetBlockAog, ArrayAllGetBlock12, ArrayAllGetBlock17 and ArrayAllGetBlock50 each
	/// return a differently typed block pointer. ReadResourceBlock has overloads for these same
	/// block types, so a block obtained here can be passed straight to the matching overload.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe FrameWork.OpenGL.aog* ArrayAllGetBlockAog(FrameWork.OpenGL.array_all* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe FrameWork.OpenGL.Block64Slot12* ArrayAllGetBlock12(FrameWork.OpenGL.array_all* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe FrameWork.OpenGL.Block64Slot17* ArrayAllGetBlock17(FrameWork.OpenGL.array_all* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe FrameWork.OpenGL.Block64Slot50* ArrayAllGetBlock50(FrameWork.OpenGL.array_all* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void HintSet(FrameWork.OpenGL.state.hint.hint_impl* p0, uint p1);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe FrameWork.OpenGL.state.hint.hint_impl* HintInit(FrameWork.OpenGL.state.hint.hint_impl* p0);

	/// <summary>
	/// The three uint parameters have the width of OpenGL GLenum and GLuint values, and
	/// TextureBaseDestroy is declared for the same type. The returned texture_base pointer is the
	/// storage passed in as p0.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe FrameWork.OpenGL.texture_base* TextureBaseInit(FrameWork.OpenGL.texture_base* p0, uint p1, uint p2, uint p3);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void TextureBaseDestroy(FrameWork.OpenGL.texture_base* p0);

	/// <summary>
	/// The bool parameter is marshalled as one byte through U1, so the native side receives exactly
	/// 0 or 1 for false or true.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void TextureBaseBind(FrameWork.OpenGL.texture_base* p0, [MarshalAs(UnmanagedType.U1)] bool p1);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void TextureBaseSetup(FrameWork.OpenGL.texture_base* p0, uint p1, [MarshalAs(UnmanagedType.U1)] bool p2, uint p3, int p4);

	/// <summary>
	/// ReadResourceBlock has six overloads that differ only in the block pointer type. C# resolves
	/// the call at compile time from that type, so the block's declared type alone decides which
	/// native routine runs. p0 is a UTF-16 name and the result is a one-byte bool.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool ReadResourceBlock(char* p0, FrameWork.OpenGL.Block64Slot56* p1, [MarshalAs(UnmanagedType.U1)] bool p2);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool ReadResourceBlock(char* p0, FrameWork.OpenGL.Block64Slot53* p1, [MarshalAs(UnmanagedType.U1)] bool p2);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool ReadResourceBlock(char* p0, FrameWork.OpenGL.Block64Slot17* p1, [MarshalAs(UnmanagedType.U1)] bool p2);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool ReadResourceBlock(char* p0, FrameWork.OpenGL.Block64Slot12* p1, [MarshalAs(UnmanagedType.U1)] bool p2);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool ReadResourceBlock(char* p0, FrameWork.OpenGL.aog* p1, [MarshalAs(UnmanagedType.U1)] bool p2);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool ReadResourceBlock(char* p0, FrameWork.OpenGL.Block64Slot50* p1, [MarshalAs(UnmanagedType.U1)] bool p2);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe ulong PoolGetSize(FrameWork.OpenGL.memory.pool* p0, ulong p1);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void PoolFree(FrameWork.OpenGL.memory.pool* p0, ulong p1);

	/// <summary>
	/// Returns an untyped pointer into the pool p0 for p1 bytes. The caller casts it to the needed
	/// type and should test it for null before use.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* PoolAllocate(FrameWork.OpenGL.memory.pool* p0, ulong p1);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* PoolAllocateTyped(FrameWork.OpenGL.memory.pool* p0, uint p1, ulong p2);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe FrameWork.OpenGL.resource.@file* ResourceFileInit(FrameWork.OpenGL.resource.@file* p0, char* p1, int p2);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ResourceFileDestroy(FrameWork.OpenGL.resource.@file* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe ulong ResourceFileGetSize(FrameWork.OpenGL.resource.@file* p0);

	/// <summary>
	/// ResourceInit takes an untyped data pointer, a uint and a UTF-16 name. Any buffer passed as
	/// p1 must stay pinned or unmanaged for as long as the native side may read it.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe FrameWork.OpenGL.resource.resource* ResourceInit(FrameWork.OpenGL.resource.resource* p0, void* p1, uint p2, char* p3);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe ulong ResourceGetSize(FrameWork.OpenGL.resource.resource* p0);

	/// <summary>
	/// C runtime _aligned_malloc(size, alignment): the alignment must be a power of two, and with
	/// 16 the returned address is a multiple of 16. It returns null on failure, and the block must
	/// be released with _aligned_free, never with free.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* _aligned_malloc(ulong p0, ulong p1);

	/// <summary>
	/// C runtime fclose returns 0 on success and EOF on failure. It releases the stream even when
	/// the final flush fails, so the pointer must not be used again either way.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int fclose(_iobuf* p0);

	/// <summary>
	/// OpenGL glBindTexture makes texture p1 current on target p0, and binding 0 restores the
	/// default texture. The glTexImage and glTexSubImage calls act on whatever is currently bound,
	/// so the bind has to come first.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void glBindTexture(uint p0, uint p1);

	/// <summary>
	/// The one-dimensional form of glTexSubImage: target, level, xoffset, width, format, type and
	/// pixels. The span xoffset plus width must fit inside the texture defined by glTexImage1D.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void glTexSubImage1D(uint p0, int p1, int p2, int p3, uint p4, uint p5, void* p6);

	/// <summary>
	/// C runtime memmove copies p2 bytes from p1 to p0 and handles overlapping ranges, which memcpy
	/// does not. It returns p0.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* memmove(void* p0, void* p1, ulong p2);

	/// <summary>
	/// Releases a block from _aligned_malloc. Passing null is allowed and does nothing.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void _aligned_free(void* p0);

	/// <summary>
	/// OpenGL glTexImage1D takes target, level, internal format, width, border, format, type and
	/// data. Core profiles require border 0, and null data allocates storage without uploading
	/// anything.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void glTexImage1D(uint p0, int p1, int p2, int p3, int p4, uint p5, uint p6, void* p7);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe Components.LiveSet.Preview.layer.lens_flare_desc* LensFlareDescInit(Components.LiveSet.Preview.layer.lens_flare_desc* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe Components.LiveSet.Preview.lens_flare_render* LensFlareRenderInit(Components.LiveSet.Preview.lens_flare_render* p0, char* p1);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void LensFlareRenderDestroy(Components.LiveSet.Preview.lens_flare_render* p0);

	/// <summary>
	/// Takes a one-byte bool through U1. It is the only declaration here that pairs the procamp
	/// settings type with a bool instead of a float.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ProcampSetEnabled(FrameWork.Data.Switcher.input_settings_procamp_type* p0, [MarshalAs(UnmanagedType.U1)] bool p1);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe Components.LiveSet.Preview.layer.image* ImageLayerInit(Components.LiveSet.Preview.layer.image* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ImageLayerDestroy(Components.LiveSet.Preview.layer.image* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int ImageAccessGetWidth(Components.LiveSet.Preview.image_access* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int ImageAccessGetHeight(Components.LiveSet.Preview.image_access* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe NativeLayouts.NativeLayoutRoot* ImageAccessGetLayout(Components.LiveSet.Preview.image_access* p0);

	/// <summary>
	/// C# has no const pointers, so ImageAccessGetLayout and ImageAccessGetLayoutConst return the
	/// same NativeLayoutRoot pointer type. The compiler does not stop writes through the result of
	/// either call.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe NativeLayouts.NativeLayoutRoot* ImageAccessGetLayoutConst(Components.LiveSet.Preview.image_access* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ImageAccessAssign(Components.LiveSet.Preview.image_access* p0, FrameWork.OpenGL.resource.@file* p1);

	/// <summary>
	/// Any C# pointer converts implicitly to void*. A pointer whose type matches none of the typed
	/// ImageAccessAssign overloads therefore binds to this one without any compile error.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ImageAccessAssign(Components.LiveSet.Preview.image_access* p0, void* p1);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe Components.LiveSet.Preview.layer.image_ex* ImageExLayerInit(Components.LiveSet.Preview.layer.image_ex* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ImageExLayerDestroy(Components.LiveSet.Preview.layer.image_ex* p0);

	/// <summary>
	/// swscale sws_freeContext releases a scaling context and accepts null as a no-op. The pointer
	/// must not be used afterwards.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void sws_freeContext(SwsContext* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe FrameWork.Bitmaps.pixel_bgra_f32* FloatBitmapRow(FrameWork.Bitmaps.axb* p0, int p1);

	/// <summary>
	/// ConvertLumaRow and the other Convert*Row declarations each take two row pointers of
	/// different pixel types plus an int. Every row buffer must be large enough for the int count
	/// of elements at its own pixel size.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ConvertLumaRow(FrameWork.Bitmaps.pixel_y_u8* p0, FrameWork.Bitmaps.pixel_bgra_u8* p1, int p2);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ConvertU16Row(ushort* p0, byte* p1, int p2);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ConvertF32Row(float* p0, byte* p1, int p2);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ConvertBgrU8Row(FrameWork.Bitmaps.pixel_bgr_u8* p0, FrameWork.Bitmaps.pixel_bgra_u8* p1, int p2);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ConvertBgrU16Row(FrameWork.Bitmaps.pixel_bgr_u16* p0, FrameWork.Bitmaps.pixel_bgra_u8* p1, int p2);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ConvertBgrF32Row(FrameWork.Bitmaps.pixel_bgr_f32* p0, FrameWork.Bitmaps.pixel_bgra_u8* p1, int p2);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe FrameWork.Bitmaps.NativeBitmap* NativeBitmapInit(FrameWork.Bitmaps.NativeBitmap* p0);

	/// <summary>
	/// Returns a one-byte bool through U1. It takes the same NativeBitmap pointer as the Init
	/// overloads and four ints.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool NativeBitmapCreate(FrameWork.Bitmaps.NativeBitmap* p0, int p1, int p2, int p3, int p4);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void NativeBitmapFill(FrameWork.Bitmaps.NativeBitmap* p0, FrameWork.Bitmaps.pixel_bgra_u8* p1, int p2, int p3, int p4);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int NativeBitmapGetWidth(FrameWork.Bitmaps.NativeBitmap* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int NativeBitmapGetHeight(FrameWork.Bitmaps.NativeBitmap* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void NativeBitmapCopyFrom(FrameWork.Bitmaps.NativeBitmap* p0, FrameWork.Bitmaps.NativeBitmap* p1);

	/// <summary>
	/// As with the layout getters, the Const name does not make the returned pointer read-only in
	/// C#, because C# has no const pointers.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe FrameWork.Bitmaps.pixel_bgra_u8* NativeBitmapRowConst(FrameWork.Bitmaps.NativeBitmap* p0, int p1);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe FrameWork.Bitmaps.pixel_bgra_u8* NativeBitmapAtConst(FrameWork.Bitmaps.NativeBitmap* p0, int p1, int p2);

	/// <summary>
	/// ReadWithInfoOpen takes two UTF-16 string pointers and an int. Both strings must be
	/// zero-terminated, which a fixed C# string provides.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe FrameWork.Bitmaps.io.read_with_info* ReadWithInfoOpen(FrameWork.Bitmaps.io.read_with_info* p0, char* p1, int p2, char* p3);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ReadWithInfoDestroy(FrameWork.Bitmaps.io.read_with_info* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int ReadWithInfoGetWidth(FrameWork.Bitmaps.io.read_with_info* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int ReadWithInfoGetHeight(FrameWork.Bitmaps.io.read_with_info* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe FrameWork.Bitmaps.io.read_with_info* ReadWithInfoCreate(FrameWork.Bitmaps.io.read_with_info* p0, int p1, int p2, int p3, [MarshalAs(UnmanagedType.U1)] bool p4);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* AllocateMemory(ulong p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void FreeMemory(void* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int LumaBitmapGetWidth(FrameWork.Bitmaps.btx* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int LumaBitmapGetHeight(FrameWork.Bitmaps.btx* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe FrameWork.Bitmaps.pixel_y_u8* LumaBitmapRow(FrameWork.Bitmaps.btx* p0, int p1);

	/// <summary>
	/// swscale sws_scale takes a context, source plane pointers, source strides in bytes, the first
	/// row and height of the source slice, then destination planes and strides. A 1920-pixel BGRA
	/// row has a stride of 1920 * 4 = 7680 bytes. It returns the height of the output slice
	/// written.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int sws_scale(SwsContext* p0, byte** p1, int* p2, int p3, int p4, byte** p5, int* p6);

	/// <summary>
	/// swscale sws_getContext takes source width, height and format, destination width, height and
	/// format, flags, two filters and a parameter array. The filters and parameters may be null. It
	/// returns null when the formats or sizes are not supported, so the result is checked before
	/// sws_scale.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe SwsContext* sws_getContext(int p0, int p1, PixelFormat p2, int p3, int p4, PixelFormat p5, int p6, SwsFilter* p7, SwsFilter* p8, double* p9);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe Components.LiveSet.Preview.layer.mapping* MappingLayerInit(Components.LiveSet.Preview.layer.mapping* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void MappingLayerDestroy(Components.LiveSet.Preview.layer.mapping* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ImageAccessAssign(Components.LiveSet.Preview.image_access* p0, Components.LiveSet.Preview.image_access* p1);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe Components.LiveSet.Preview.layer.mapping_ex* MappingExLayerInit(Components.LiveSet.Preview.layer.mapping_ex* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void MappingExLayerDestroy(Components.LiveSet.Preview.layer.mapping_ex* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe Utilities.LiveSet.Compiler.output_interface* OutputInterfaceInit(Utilities.LiveSet.Compiler.output_interface* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void Sleep(uint p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void CompilerDestroy(Components.LiveSet.Preview.compiler* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void PreviewDeviceSetFlag(Components.LiveSet.Preview.device* p0, [MarshalAs(UnmanagedType.U1)] bool p1);

	/// <summary>
	/// PreviewDeviceCompile returns a compiler pointer from a device, a UTF-16 string, a
	/// render_liveset_info and an output_interface. Init declarations exist for both of the last
	/// two types, and CompilerDestroy takes the returned type.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe Components.LiveSet.Preview.compiler* PreviewDeviceCompile(Components.LiveSet.Preview.device* p0, char* p1, Components.LiveSet.Preview.device.render_liveset_info* p2, Utilities.LiveSet.Compiler.output_interface* p3);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe Components.LiveSet.Preview.device.render_liveset_info* RenderInfoInit(Components.LiveSet.Preview.device.render_liveset_info* p0);

	/// <summary>
	/// Win32 GetKeyState reports a key's state as of the current message, not in real time. The
	/// high bit marks the key as down, so a negative short such as -128 means pressed. The low bit
	/// gives the toggle state of keys like Caps Lock.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern short GetKeyState(int p0);

	/// <summary>
	/// Win32 GetDC returns the device context for a window's client area. With a null window it
	/// returns the context for the whole screen, and it returns null on failure.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe HDC__* GetDC(HWND__* p0);

	/// <summary>
	/// Win32 GetPropW looks up a named entry in the window's property list and returns null when
	/// that name is absent. The name is a UTF-16 string.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* GetPropW(HWND__* p0, char* p1);

	/// <summary>
	/// Win32 SetActiveWindow returns the window that was active before, or null. It only works for
	/// windows attached to the calling thread's message queue.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe HWND__* SetActiveWindow(HWND__* p0);

	/// <summary>
	/// Win32 SetWindowLongPtrW returns the previous value, and 0 can be either an old value or a
	/// failure. Telling them apart needs the last error cleared before the call, then
	/// Marshal.GetLastWin32Error read afterwards, which SetLastError = true makes possible. C# long
	/// matches the 64-bit LONG_PTR.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe long SetWindowLongPtrW(HWND__* p0, int p1, long p2);

	/// <summary>
	/// Win32 GetModuleHandleW with a null name returns the handle of the process executable. It
	/// does not add a reference, so the result must not be passed to FreeLibrary.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe HINSTANCE__* GetModuleHandleW(char* p0);

	/// <summary>
	/// Win32 ShowWindow returns nonzero if the window was visible before the call, not whether the
	/// call succeeded.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int ShowWindow(HWND__* p0, int p1);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool ProcessBitmapFile(char* p0, FrameWork.Bitmaps.NativeBitmap* p1, char* p2);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe FrameWork.OpenGL.window* GlWindowInit(FrameWork.OpenGL.window* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe HWND__* GlWindowGetHandle(FrameWork.OpenGL.window* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe FrameWork.OpenGL.cmw* GlWindowGetPart1(FrameWork.OpenGL.window* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe FrameWork.OpenGL.cmv* GlWindowGetPart2(FrameWork.OpenGL.window* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe FrameWork.OpenGL.cmu* GlWindowGetPart3(FrameWork.OpenGL.window* p0);

	/// <summary>
	/// Returns a bool pointer into native memory. A C# bool is one byte, so reads and writes
	/// through it touch exactly one native byte, with no marshalling in between.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe bool* GlWindowGetFlag(FrameWork.OpenGL.window* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe FrameWork.OpenGL.window.clip_impl* GlWindowGetClip(FrameWork.OpenGL.window* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void GlWindowDestroy(FrameWork.OpenGL.window* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void GlWindowSetValue(FrameWork.OpenGL.window* p0, int p1);

	/// <summary>
	/// Win32 SetFocus returns the window that previously had keyboard focus, or null.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe HWND__* SetFocus(HWND__* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern uint GetCurrentThreadId();

	/// <summary>
	/// Win32 DisableProcessWindowsGhosting turns off the placeholder window that Windows shows for
	/// unresponsive windows. It lasts for the rest of the process and cannot be undone.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void DisableProcessWindowsGhosting();

	/// <summary>
	/// Win32 LoadCursorW loads system cursors when the instance is null. Cursors loaded this way
	/// are shared and must not be destroyed.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe HICON__* LoadCursorW(HINSTANCE__* p0, char* p1);

	/// <summary>
	/// Win32 SetCapture sends all mouse input to the window, even outside it, until ReleaseCapture.
	/// It returns the previous capture window; ReleaseCapture returns nonzero on success.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe HWND__* SetCapture(HWND__* p0);

	/// <summary>
	/// Win32 SetCursor with null hides the cursor. It returns the previous cursor, so the old
	/// cursor can be restored afterwards.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe HICON__* SetCursor(HICON__* p0);

	/// <summary>
	/// Win32 GetClientRect always sets left and top to 0, so right and bottom are the client width
	/// and height. For an 800 by 600 client area they are 800 and 600. It returns nonzero on
	/// success.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int GetClientRect(HWND__* p0, tagRECT* p1);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ImageAccessAssign(Components.LiveSet.Preview.image_access* p0, FrameWork.OpenGL.array_all* p1);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe Components.LiveSet.Preview.device* PreviewDeviceInit(Components.LiveSet.Preview.device* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void PreviewDeviceDestroy(Components.LiveSet.Preview.device* p0);

	/// <summary>
	/// Renders through the device and returns an axb pointer, the same type the FloatBitmap
	/// accessors take. The bool parameter is marshalled as one byte through U1.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe FrameWork.Bitmaps.axb* PreviewDeviceRender(Components.LiveSet.Preview.device* p0, int p1, int p2, int p3, [MarshalAs(UnmanagedType.U1)] bool p4);

	/// <summary>
	/// Win32 PostQuitMessage posts WM_QUIT with p0 as its wParam. When GetMessage retrieves it, it
	/// returns 0, which ends a standard message loop.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void PostQuitMessage(int p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int ReleaseCapture();

	/// <summary>
	/// Win32 ShowCursor moves a display counter up or down and returns the new count; the cursor is
	/// visible only while the count is 0 or more. From 0, two hide calls give -2, and two show
	/// calls are then needed to make it visible again.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int ShowCursor(int p0);

	/// <summary>
	/// Win32 SetCursorPos takes screen coordinates, not client coordinates. GetCursorPos fills a
	/// tagPOINT in screen coordinates, and both return nonzero on success.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int SetCursorPos(int p0, int p1);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int GetCursorPos(tagPOINT* p0);

	/// <summary>
	/// A PSD layer exposes three bitmap getters with different storage types: NativeBitmap, btw and
	/// axb. The reader reports an e_bitmap_type through PsdReaderGetBitmapType.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe FrameWork.Bitmaps.NativeBitmap* PsdLayerGetBitmap(FrameWork.Bitmaps.io.psd_reader.layer* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe FrameWork.Bitmaps.btw* PsdLayerGetWideBitmap(FrameWork.Bitmaps.io.psd_reader.layer* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe FrameWork.Bitmaps.axb* PsdLayerGetFloatBitmap(FrameWork.Bitmaps.io.psd_reader.layer* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int PsdLayerGetValue1(FrameWork.Bitmaps.io.psd_reader.layer* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int PsdLayerGetValue2(FrameWork.Bitmaps.io.psd_reader.layer* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int PsdLayerGetValue3(FrameWork.Bitmaps.io.psd_reader.layer* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int PsdLayerGetValue4(FrameWork.Bitmaps.io.psd_reader.layer* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe byte PsdLayerGetByte(FrameWork.Bitmaps.io.psd_reader.layer* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool PsdLayerGetFlag(FrameWork.Bitmaps.io.psd_reader.layer* p0);

	/// <summary>
	/// Returns UTF-16 text as char*. new string(char*) copies it up to the first zero, after which
	/// the managed string no longer depends on the layer's memory.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe char* PsdLayerGetName(FrameWork.Bitmaps.io.psd_reader.layer* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool PsdReaderIsValid(FrameWork.Bitmaps.io.psd_reader* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int PsdReaderGetWidth(FrameWork.Bitmaps.io.psd_reader* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int PsdReaderGetHeight(FrameWork.Bitmaps.io.psd_reader* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe FrameWork.Bitmaps.io.psd_reader.e_bitmap_type PsdReaderGetBitmapType(FrameWork.Bitmaps.io.psd_reader* p0);

	/// <summary>
	/// C runtime powf raises a 32-bit float to a power, so powf(2, 10) is 1024. A negative base
	/// with a non-integer exponent returns NaN.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern float powf(float p0, float p1);

	/// <summary>
	/// Win32 FindResourceW searches module p0 for the resource with name p1 and type p2; either may
	/// be an integer identifier instead of a string. It returns null when the resource is absent.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe HRSRC__* FindResourceW(HINSTANCE__* p0, char* p1, char* p2);

	/// <summary>
	/// Win32 LoadResource returns a handle, and LockResource turns that handle into a pointer to
	/// the bytes. The data stays valid while the module is loaded and needs no unlock;
	/// SizeofResource gives its length in bytes.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* LoadResource(HINSTANCE__* p0, HRSRC__* p1);

	/// <summary>
	/// Win32 CloseHandle returns nonzero on success. Closing the same handle twice is an error.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int CloseHandle(void* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* LockResource(void* p0);

	/// <summary>
	/// C runtime wcstombs converts UTF-16 text to multibyte and returns the byte count without the
	/// terminator. An unconvertible character gives ulong.MaxValue. When the limit p2 is reached,
	/// no terminator is written, so converting "abc" into 3 bytes leaves them unterminated.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe ulong wcstombs(sbyte* p0, char* p1, ulong p2);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* AlignedAllocate(ulong p0, ulong p1);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void AlignedFree(void* p0);

	/// <summary>
	/// Takes a float row, a ushort row and an int count. Both buffers must hold at least that many
	/// elements.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ConvertHalfRow(float* p0, ushort* p1, int p2);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe FrameWork.Bitmaps.io.psd_reader* PsdReaderInit(FrameWork.Bitmaps.io.psd_reader* p0, char* p1);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void PsdReaderDestroy(FrameWork.Bitmaps.io.psd_reader* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int PsdReaderGetLayerCount(FrameWork.Bitmaps.io.psd_reader* p0);

	/// <summary>
	/// Returns a layer pointer for the int index p1. Both PsdLayerDestroy and PsdLayerRelease exist
	/// for this layer type.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe FrameWork.Bitmaps.io.psd_reader.layer* PsdReaderGetLayer(FrameWork.Bitmaps.io.psd_reader* p0, int p1);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void PsdLayerDestroy(FrameWork.Bitmaps.io.psd_reader.layer* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void PsdLayerRelease(FrameWork.Bitmaps.io.psd_reader.layer* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool ReadWithInfoIsValid(FrameWork.Bitmaps.io.read_with_info* p0);

	/// <summary>
	/// Win32 FreeResource has no effect on current Windows and returns 0, so its result says
	/// nothing about success.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int FreeResource(void* p0);

	/// <summary>
	/// Win32 CreateFileW returns INVALID_HANDLE_VALUE, which is -1 as a pointer, on failure rather
	/// than null. The result must be compared with (void*)-1, and a valid handle closed with
	/// CloseHandle.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* CreateFileW(char* p0, uint p1, uint p2, _SECURITY_ATTRIBUTES* p3, uint p4, uint p5, void* p6);

	/// <summary>
	/// Win32 WriteFile returns nonzero on success and stores the bytes written in p3. Without an
	/// OVERLAPPED structure, p3 must not be null. A write can succeed with fewer bytes than p2, so
	/// comparing p3 with p2 catches partial writes.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int WriteFile(void* p0, void* p1, uint p2, uint* p3, _OVERLAPPED* p4);

	/// <summary>
	/// Win32 SizeofResource returns the resource's size in bytes, or 0 on failure. That length
	/// bounds how far the LockResource pointer may be read.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe uint SizeofResource(HINSTANCE__* p0, HRSRC__* p1);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe Components.LiveSet.Preview.layer.mapping_shadow* MappingShadowLayerInit(Components.LiveSet.Preview.layer.mapping_shadow* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void MappingShadowLayerDestroy(Components.LiveSet.Preview.layer.mapping_shadow* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool ThreadStateCheck(FrameWork.Threads.dbf* p0);

	/// <summary>
	/// EventInit takes the event storage and a bool, and EventWait takes a uint and returns a
	/// one-byte bool. EventSet and EventDestroy act on the same FrameWork.Threads.@event pointer.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe FrameWork.Threads.@event* EventInit(FrameWork.Threads.@event* p0, [MarshalAs(UnmanagedType.U1)] bool p1);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void EventDestroy(FrameWork.Threads.@event* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool EventWait(FrameWork.Threads.@event* p0, uint p1);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void EventSet(FrameWork.Threads.@event* p0, [MarshalAs(UnmanagedType.U1)] bool p1);

	/// <summary>
	/// Win32 LoadLibraryW and FreeLibrary keep a reference count. Each successful LoadLibraryW
	/// needs exactly one FreeLibrary, and the module unloads when the count reaches 0. LoadLibraryW
	/// returns null on failure.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int FreeLibrary(HINSTANCE__* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe HINSTANCE__* LoadLibraryW(char* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern ulong GetTimerValue();

	/// <summary>
	/// GlDeviceInit takes device storage, two one-byte bools and an e_gl_version value.
	/// GlDeviceIsValid reports a one-byte bool for the same device pointer.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe FrameWork.OpenGL.device* GlDeviceInit(FrameWork.OpenGL.device* p0, [MarshalAs(UnmanagedType.U1)] bool p1, FrameWork.OpenGL.device.e_gl_version p2, [MarshalAs(UnmanagedType.U1)] bool p3);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void GlDeviceDestroy(FrameWork.OpenGL.device* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool GlDeviceIsValid(FrameWork.OpenGL.device* p0);

	/// <summary>
	/// C++ terminate calls the current terminate handler, whose default is abort. It never returns.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void terminate();

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* _getFiberPtrId();

	/// <summary>
	/// C runtime _cexit runs registered exit handlers and flushes streams without ending the
	/// process.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void _cexit();

	/// <summary>
	/// C runtime abort ends the process abnormally without running atexit handlers or flushing
	/// streams.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void abort();

	/// <summary>
	/// Sets the global cookie that stack-buffer checks compare on function return. It has to run
	/// before any function that uses the cookie returns, or those checks see a changed value.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void __security_init_cookie();

	/// <summary>
	/// An exception filter over the exception and context pointers in p0. Its int result is a
	/// structured exception filter value that tells unwinding whether to handle the exception or
	/// keep searching.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);
}
#pragma warning restore 0105
