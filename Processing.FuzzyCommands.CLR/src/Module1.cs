/*
 * Declares, in one static class, fixed-address global state and the entry points through which
 * managed code reaches native parser routines, C++ runtime support and two KERNEL32 pointer
 * functions. Apart from SplitAndAddIfUnique, every method here is extern, so its behavior lives in
 * native code and only its signature is fixed here. The parser-related externs pass raw pointers
 * to native layouts in both directions, so each caller must supply memory of the right layout and
 * keep it valid for the whole call. EncodePointer and DecodePointer are inverses within one
 * process: decoding an encoded pointer gives back the original. SplitAndAddIfUnique is the one
 * managed routine; it hands a name, and for multi-word names without digits also its longer words,
 * to AddIfUnique along with a native name list.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Permissions;
using b;

#pragma warning disable 0472
internal unsafe partial class Module1
{

	#region global variables

	/// <summary>
	/// FixedAddressValueType keeps each static field below at one address for the life of the
	/// application domain, so native code holding a pointer to the field keeps reaching the same
	/// storage while the garbage collector moves managed objects.
	/// </summary>
	[FixedAddressValueType]
	internal static bool StartupFlag;
	/// <summary>
	/// As plain statics, this and the other fields start at their type's default (zero, false or
	/// null) until some code assigns them.
	/// </summary>
	[FixedAddressValueType]
	internal static int UnloadRegistered;
	[FixedAddressValueType]
	internal static int UnloadInProgress;
	[FixedAddressValueType]
	internal static b.Progress UnloadProgress;
	[FixedAddressValueType]
	internal static b.Progress ExitProgress;
	[FixedAddressValueType]
	internal static b.Progress LoadProgress;
	[FixedAddressValueType]
	internal static b.Progress CallbackProgress;
	/// <summary>
	/// Holds a pointer to function pointers that take no arguments and return nothing; the field
	/// stores only that outer pointer, not the functions themselves.
	/// </summary>
	[FixedAddressValueType]
	internal static delegate*<void>* __onexitend_app_domain;
	[FixedAddressValueType]
	internal static void* ManagedHandleToken;
	[FixedAddressValueType]
	internal static int ReferenceCount;
	[FixedAddressValueType]
	internal static UInt64 __exit_list_size_app_domain;

	/// <summary>
	/// Same pointer-to-function-pointer type as the field above, so the two can be compared or
	/// subtracted as addresses of the same element type.
	/// </summary>
	[FixedAddressValueType]
	internal static delegate*<void>* __onexitbegin_app_domain;
	#endregion global variables

	#region unmanaged methods

	/// <summary>
	///  gets the original value of an encoded pointer. Checkout <see cref="http://msdn.microsoft.com/en-us/library/windows/desktop/ms686191.aspx">MSDN: DecodePointer</see>
	/// </summary>
	[SecurityCritical, SuppressUnmanagedCodeSecurityAttribute()]
	[DllImport("KERNEL32.dll", EntryPoint = "DecodePointer")]
	[ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
	public static extern void* DecodePointer([In] void* _Ptr);

	/// <summary>
	///  encodes a pointer. Checkout <see cref="http://msdn.microsoft.com/en-us/library/windows/desktop/ms686224.aspx">MSDN: EncodePointer</see>
	/// </summary>
	[SecurityCritical, SuppressUnmanagedCodeSecurityAttribute()]
	[DllImport("KERNEL32.dll", EntryPoint = "EncodePointer")]
	[ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
	public static extern void* EncodePointer([In] void* _Ptr);

	#endregion unmanaged methods

	#region methods with classes as parameters or return values

	#region unmanaged methods

	/// <summary>
	/// MethodImplOptions.Unmanaged with no DllImport marks this and the similar declarations that
	/// follow as implemented in native code rather than in IL or a named DLL; PreserveSig keeps
	/// each native return value exactly as declared instead of turning failure codes into
	/// exceptions.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity()]
	internal static extern unsafe Processing.FuzzyCommands.parser.comment* jx(
		[Out] Processing.FuzzyCommands.parser.comment* _This_0, 
		[Out] NativeLayouts.ak* text, 
		[Out] float value);

	/// <summary>
	/// SuppressUnmanagedCodeSecurity skips the runtime's per-call stack walk for unmanaged-code
	/// permission, which lowers call cost and leaves any such check to the callers of these
	/// methods.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity()]
	internal static extern unsafe Processing.FuzzyCommands.parser.@file* jp(
		[Out] Processing.FuzzyCommands.parser.@file* _This_0, 
		[Out] NativeLayouts.ak* name, 
		[Out] NativeLayouts.ak* input, 
		[Out] NativeLayouts.ak* value);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity()]
	internal static extern unsafe Processing.FuzzyCommands.parser.search_object* jq(
		[Out] Processing.FuzzyCommands.parser.search_object* _This_0, 
		[In] int offset, 
		[In] int max, 
		[In] sbyte* box, 
		[In] sbyte* case_sensitive, 
		[In] sbyte* text);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity()]
	internal static extern unsafe Processing.FuzzyCommands.parser.speed* jw(
		[Out] Processing.FuzzyCommands.parser.speed* _This_0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity()]
	internal static extern unsafe Processing.FuzzyCommands.parser.pip_placement* jv(
		[Out] Processing.FuzzyCommands.parser.pip_placement* _This_0, 
		[In] float value, 
		[In] int segment, 
		[In] int delay);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity()]
	internal static extern unsafe Processing.FuzzyCommands.parser.ptz_preset* jt(
		[Out] Processing.FuzzyCommands.parser.ptz_preset* _This_0, 
		[Out] NativeLayouts.ak* device, 
		[Out] NativeLayouts.ak* number, 
		[In] int line, 
		[Out] NativeLayouts.ak* pan, 
		[Out] NativeLayouts.ak* tilt);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity()]
	internal static extern unsafe Processing.FuzzyCommands.parser.mixer_emem* js(
		[Out] Processing.FuzzyCommands.parser.mixer_emem* _This_0, 
		[In] int maxRows);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity()]
	internal static extern unsafe Processing.FuzzyCommands.parser.comp* jr(
		[Out] Processing.FuzzyCommands.parser.comp* _This_0, 
		[Out] NativeLayouts.ak* name, 
		[Out] NativeLayouts.ak* input, 
		[In] int line, 
		[Out] NativeLayouts.ak* value);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity()]
	internal static extern unsafe Processing.FuzzyCommands.parser.macro* ju(
		[Out] Processing.FuzzyCommands.parser.macro* _This_0, 
		[Out] NativeLayouts.ak* name, 
		[Out] NativeLayouts.ak* value);

	/// <summary>
	/// From here each declaration takes a single parser pointer and returns a pointer to a native
	/// layout type; because several share a return type, calling the wrong one still compiles.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity()]
	internal static extern unsafe NativeLayouts.al* ru(
		[Out] Processing.FuzzyCommands.parser* __this_);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity()]
	internal static extern unsafe NativeLayouts.NativeBlock06* rv(
		[Out] Processing.FuzzyCommands.parser* __this_);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity()]
	internal static extern unsafe NativeLayouts.NativeBlock03* rw(
		[Out] Processing.FuzzyCommands.parser* __this_);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity()]
	internal static extern unsafe NativeLayouts.NativeBlock01* rx(
		[Out] Processing.FuzzyCommands.parser* __this_);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity()]
	internal static extern unsafe NativeLayouts.NativeBlock04* ry(
		[Out] Processing.FuzzyCommands.parser* __this_);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity()]
	internal static extern unsafe NativeLayouts.NativeBlock02* rz(
		[Out] Processing.FuzzyCommands.parser* __this_);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity()]
	internal static extern unsafe NativeLayouts.ar* sa(
		[Out] Processing.FuzzyCommands.parser* __this_);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity()]
	internal static extern unsafe NativeLayouts.NativeBlock05* sb(
		[Out] Processing.FuzzyCommands.parser* __this_);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity()]
	internal static extern unsafe NativeLayouts.NativeBlock05* sc(
		[Out] Processing.FuzzyCommands.parser* __this_);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity()]
	internal static extern unsafe NativeLayouts.NativeBlock05* sd(
		[Out] Processing.FuzzyCommands.parser* __this_);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity()]
	internal static extern unsafe NativeLayouts.NativeBlock05* se(
		[Out] Processing.FuzzyCommands.parser* __this_);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity()]
	internal static extern unsafe NativeLayouts.NativeBlock05* sf(
		[Out] Processing.FuzzyCommands.parser* __this_);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity()]
	internal static extern unsafe NativeLayouts.NativeBlock05* sg(
		[Out] Processing.FuzzyCommands.parser* __this_);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity()]
	internal static extern unsafe NativeLayouts.NativeBlock05* sh(
		[Out] Processing.FuzzyCommands.parser* __this_);

	/// <summary>
	/// si through sq have identical signatures, so only the name picks which native routine runs
	/// and the compiler cannot catch a swap.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity()]
	internal static extern unsafe NativeLayouts.au* si(
		[Out] Processing.FuzzyCommands.parser* __this_);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity()]
	internal static extern unsafe NativeLayouts.au* sj(
		[Out] Processing.FuzzyCommands.parser* __this_);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity()]
	internal static extern unsafe NativeLayouts.au* sk(
		[Out] Processing.FuzzyCommands.parser* __this_);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity()]
	internal static extern unsafe NativeLayouts.au* sl(
		[Out] Processing.FuzzyCommands.parser* __this_);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity()]
	internal static extern unsafe NativeLayouts.au* sm(
		[Out] Processing.FuzzyCommands.parser* __this_);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity()]
	internal static extern unsafe NativeLayouts.au* sn(
		[Out] Processing.FuzzyCommands.parser* __this_);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity()]
	internal static extern unsafe NativeLayouts.au* so(
		[Out] Processing.FuzzyCommands.parser* __this_);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity()]
	internal static extern unsafe NativeLayouts.au* sp(
		[Out] Processing.FuzzyCommands.parser* __this_);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity()]
	internal static extern unsafe NativeLayouts.au* sq(
		[Out] Processing.FuzzyCommands.parser* __this_);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity()]
	internal static extern unsafe Processing.FuzzyCommands.parser* sr(
		[Out] Processing.FuzzyCommands.parser* _This_0, 
		[In] float flags);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity()]
	internal static extern unsafe void ss(
		[Out] Processing.FuzzyCommands.parser* _This_0);

	/// <summary>
	/// [Out] on a raw pointer parameter does not change what is passed: the callee gets the address
	/// itself, and the memory behind it must already be valid and of the declared layout.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity()]
	internal static extern unsafe NativeLayouts.ak* st(
		[Out] NativeLayouts.ak* _This_0, 
		[In] char* _Ptr);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity()]
	internal static extern unsafe NativeLayouts.ay* su(
		[Out] NativeLayouts.ay* _This_0, 
		[Out] NativeLayouts.ak* _Right);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity()]
	internal static extern unsafe void sv(
		[Out] NativeLayouts.ak* _Result, 
		[In] NativeLayouts.NativeBlock08* _ec);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity()]
	internal static extern unsafe NativeLayouts.ak* sw(
		[Out] Processing.FuzzyCommands.parser* _This_0, 
		[Out] NativeLayouts.ak* device, 
		[Out] NativeLayouts.ak* PID, 
		[In] Processing.FuzzyCommands.parser.file_type t);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity()]
	internal static extern unsafe Processing.FuzzyCommands.parser.input_match* sx(
		[Out] Processing.FuzzyCommands.parser* _This_0, 
		[Out] Processing.FuzzyCommands.parser.input_match* _Result, 
		[Out] NativeLayouts.ak* inputName);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity()]
	internal static extern unsafe Processing.FuzzyCommands.parser.command* sy(
		[Out] Processing.FuzzyCommands.parser* _This_0, 
		[Out] Processing.FuzzyCommands.parser.command* _Result, 
		[Out] NativeLayouts.ak* name, 
		[Out] NativeLayouts.ak* value);


	#endregion unmanaged methods

	#endregion methods with classes as parameters or return values

	#region methods not belonging to any class

	#region unmanaged methods
	/// <summary>
	/// The MSVC runtime's _invalid_parameter_noinfo_noreturn reports an invalid argument and does
	/// not return, so code placed after a call to it is not reached.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity()]
	internal static extern void _invalid_parameter_noinfo_noreturn();

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity()]
	internal static extern int __CxxQueryExceptionSize();

	/// <summary>
	/// _CxxThrowException is the MSVC runtime entry that raises a C++ exception from an exception
	/// object and its throw descriptor; it does not return to its caller.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity()]
	internal static extern unsafe void _CxxThrowException(
		[Out] void* pExceptionObject,
		[Out] _s__ThrowInfo* pThrowInfo);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity()]
	internal static extern unsafe int __CxxDetectRethrow(
		[In] void* pExceptionObject);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity()]
	internal static extern unsafe void __CxxUnregisterExceptionObject(
		[Out] void* pExceptionObject,
		[In] int state);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity()]
	internal static extern unsafe int __CxxExceptionFilter(
		[In] void* pExceptionPointers,
		[In] void* pType,
		[In] int flags,
		[In] void* pThisPointer);

	// Operator delete
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity()]
	internal static extern unsafe void delete(
		[In] void* _Block, 
		[In] ulong _Size);

	/// <summary>
	/// __std_exception_copy and __std_exception_destroy handle the message data held by
	/// std::exception; note the order here is source first, destination second, and copied data is
	/// released through __std_exception_destroy.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity()]
	internal static extern unsafe void __std_exception_copy(
		[Out] __std_exception_data* from,
		[Out] __std_exception_data* to);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity()]
	internal static extern unsafe void __std_exception_destroy(
		[Out] __std_exception_data* data);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity()]
	internal static extern unsafe int __FrameUnwindFilter(
		[Out] _EXCEPTION_POINTERS* exceptionPointers);

	/// <summary>
	/// terminate ends the process through the C++ terminate handler and does not return.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity()]
	internal static extern void terminate();

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity()]
	internal static extern unsafe void* _getFiberPtrId();

	/// <summary>
	/// _cexit runs the C runtime's exit-time cleanup, such as functions registered with atexit and
	/// stream flushing, but unlike exit it returns and leaves the process running.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity()]
	internal static extern void _cexit();

	/// <summary>
	/// Suspends the calling thread for the given number of milliseconds; a value of 0 gives up the
	/// rest of the current time slice.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity()]
	internal static extern void Sleep(
		[In] UInt32 dwMilliseconds);

	/// <summary>
	/// abort ends the process abnormally without running atexit handlers.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity()]
	internal static extern void abort();

	// Operator new
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity()]
	internal static extern unsafe void* @new(
		[In] ulong _Size);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity()]
	internal static extern unsafe int __CxxRegisterExceptionObject(
		[Out] void* pExceptionObject,
		[Out] void* pFuncInfo);

	/// <summary>
	/// memmove copies _Size bytes from _Src to _Dst and, unlike memcpy, gives the correct result
	/// when the two ranges overlap; it returns _Dst.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity()]
	internal static extern unsafe void* memmove(
		[Out] void* _Dst,
		[Out] void* _Src,
		[In] ulong _Size);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity()]
	internal static extern unsafe void ta(
		[Out] sbyte* s);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity()]
	internal static extern unsafe void tb(
		[Out] sbyte* s);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity()]
	internal static extern unsafe void tc(
		[Out] void* _Block, 
		[In] ulong _Size);

	/// <summary>
	/// __security_init_cookie seeds the global cookie used by MSVC stack buffer checks; it has to
	/// run before code built with those checks compares against the cookie.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity()]
	internal static extern void __security_init_cookie();
	#endregion unmanaged methods 

	#region managed methods

	/// <summary>
	/// Passes name_list unchanged to every AddIfUnique call, so the list receives at most the whole
	/// name plus the words that survive the checks below, in that order.
	/// </summary>
	internal static unsafe void SplitAndAddIfUnique(string name, NativeLayouts.NativeBlock08* name_list)
	{
		// A null or empty name adds nothing at all, not even the whole name.
		if (string.IsNullOrEmpty(name))
			return;

		// The whole name goes first, before any check below, so a name that stops early (one word,
		// or containing a digit) still reaches the list once.
		AddIfUnique(name, name_list);

		// Only the space character counts as a separator; a name split only by tabs, such as
		// "Camera\tTwo", stops here after being added whole.
		if (!name.Contains(" "))
			return;

		// Any digit anywhere stops the split, since char.IsDigit accepts every Unicode decimal
		// digit: "Cam 2" adds only "Cam 2", while "Camera Two" goes on to its words.
		foreach (char character in name)
		{
			if (char.IsDigit(character))
				return;
		}

		// RemoveEmptyEntries drops the empty strings that leading, trailing or repeated spaces
		// would produce, so "  Camera   Two " yields exactly ["Camera", "Two"].
		string[] parts = name.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		// A single part means the name was one word padded with spaces, e.g. " Camera " gives
		// ["Camera"]; that word is not added, so the list gets " Camera " only.
		if (parts.Length > 1)
		{
			foreach (string part in parts)
			{
				// One-character words are skipped: "A Camera" adds "A Camera" then "Camera", and
				// "A B" adds only "A B". A repeated word, as in "Camera Camera", is passed twice,
				// and AddIfUnique decides what the second call does.
				if (part.Length > 1)
					AddIfUnique(part, name_list);
			}
		}
	}

	#endregion managed methods

	#endregion methods not belonging to any class

}
#pragma warning restore 0472
