internal unsafe partial class Module1
{
/// <summary>
/// Passes the exception_ptr storage to __ExceptionPtrDestroy as an untyped pointer. The pointer
/// itself is not freed here.
/// </summary>
internal static void DestroyExceptionPtr(std.exception_ptr* exceptionPtr)
{
__ExceptionPtrDestroy((void*)exceptionPtr);
}

/// <summary>
/// Copies _Rhs into target through __ExceptionPtrCopy. It returns target, so calls can be chained
/// like an assignment operator.
/// </summary>
[System.Runtime.CompilerServices.SpecialName]
internal static std.exception_ptr* AssignExceptionPtr(std.exception_ptr* target, std.exception_ptr* _Rhs)
{
__ExceptionPtrCopy((void*)target, (void*)_Rhs);
return target;
}

/// <summary>
/// Writes zero into the first 8 bytes of target and returns it. source is never read, so nothing
/// from it carries over.
/// </summary>
[System.Runtime.CompilerServices.SpecialName]
internal static std._Container_base12* ClearContainerBase(std._Container_base12* target, std._Container_base12* source)
{
*(long*)target = 0L;
return target;
}

/// <summary>
/// Copies the first 8 bytes of _Parent into the iterator. A null _Parent leaves the iterator's
/// stored value as it was; it is not cleared.
/// </summary>
internal static void AttachIteratorToContainer(std._Iterator_base12* iterator, std._Container_base12* _Parent)
{
if (_Parent != null)
{
*(long*)iterator = *(long*)_Parent;
}
}

/// <summary>
/// Does no construction or allocation. _Size is ignored, and the caller's storage address comes
/// back unchanged.
/// </summary>
internal static void* ConstructAt(ulong _Size, void* _Where)
{
return _Where;
}

/// <summary>
/// Returns the largest signed 64-bit value, 2^63 − 1.
/// </summary>
internal static long GetLongMax()
{
return 9223372036854775807L;
}

internal static void CopyByte(sbyte* _Left, sbyte* _Right)
{
*_Left = *_Right;
}

/// <summary>
/// The body is empty, so the container is left untouched.
/// </summary>
internal static void NoOpContainerBase(std._Container_base0* container)
{
}

internal static ulong IdentityCount(ulong _Count)
{
return _Count;
}

internal static void* AllocateBytes(ulong _Bytes)
{
return @new(_Bytes);
}

/// <summary>
/// Treats the failure as its system_error base at the same address and hands it to mjx.
/// </summary>
internal static void ThrowIosFailure(std.ios_base.failure* failure)
{
mjx((std.system_error*)failure);
}

/// <summary>
/// Copies the current value of djo into dji. Nothing else shown keeps the two in step.
/// </summary>
internal static void SyncStaticFields()
{
dji = djo;
}

/// <summary>
/// Copies the 64-bit handle from 'from' into target, then passes it to mlm only when it is nonzero.
/// A zero handle is still copied, but mlm is skipped. Returns target for chaining. AssignVideoFrame
/// and AssignEffect follow the same pattern with mly and mlp.
/// </summary>
[System.Runtime.CompilerServices.SpecialName]
internal static Processing.Switcher.device_state.row_description.s__border_image* AssignBorderImage(Processing.Switcher.device_state.row_description.s__border_image* target, Processing.Switcher.device_state.row_description.s__border_image* from)
{
long handle;
*(long*)target = (handle = *(long*)from);
if (handle != 0L)
{
mlm(handle);
}
return target;
}

/// <summary>
/// Reads the 64-bit handle stored at image and passes it to mln only when it is nonzero, so an
/// empty image does nothing. The stored value is not reset afterwards.
/// </summary>
internal static void ReleaseBorderImage(Processing.Switcher.device_state.row_description.s__border_image* image)
{
ulong handle;
if ((handle = (ulong)(*(long*)image)) != 0uL)
{
mln(handle);
}
}

/// <summary>
/// Treats the jo pointer as tbar_data at the same address and passes it to mkv.
/// </summary>
internal static void ReleaseTbarData(Processing.Switcher.device_state.jo* data)
{
mkv((Processing.Switcher.device_state.tbar_data*)data);
}

/// <summary>
/// Same handle-copy pattern as AssignBorderImage: the handle is copied, and mly is called only for
/// a nonzero handle.
/// </summary>
[System.Runtime.CompilerServices.SpecialName]
internal static Processing.Switcher.frame_data_type.s__video_frame* AssignVideoFrame(Processing.Switcher.frame_data_type.s__video_frame* target, Processing.Switcher.frame_data_type.s__video_frame* from)
{
long handle;
*(long*)target = (handle = *(long*)from);
if (handle != 0L)
{
mly(handle);
}
return target;
}

/// <summary>
/// Same handle-copy pattern, with mlp called only when the copied handle is nonzero.
/// </summary>
[System.Runtime.CompilerServices.SpecialName]
internal static Processing.Switcher.frame_data_type.s__effect* AssignEffect(Processing.Switcher.frame_data_type.s__effect* target, Processing.Switcher.frame_data_type.s__effect* from)
{
long handle;
*(long*)target = (handle = *(long*)from);
if (handle != 0L)
{
mlp(handle);
}
return target;
}

/// <summary>
/// Calls mlu on the bitmap, then frees its 24-byte storage only when bit 0 of flags is set. Other
/// flag bits are ignored. With flags 0 the object is torn down, but its memory stays with the
/// caller. The original pointer is returned either way, so after a freeing call it must not be
/// dereferenced.
/// </summary>
internal static void* DeleteBitmapHandle(FrameWork.Bitmaps.NativeBitmap* bitmap, uint flags)
{
mlu(bitmap);
if ((flags & 1u) != 0u)
{
delete((void*)bitmap, 24uL);
}
return (void*)bitmap;
}

/// <summary>
/// Follows the same flag rule as DeleteBitmapHandle: mmd always runs first, and the 24-byte block
/// is freed only when bit 0 of flags is 1.
/// </summary>
internal static void* DeleteResourceHandle(FrameWork.OpenGL.resource.resource* resource, uint flags)
{
mmd(resource);
if ((flags & 1u) != 0u)
{
delete((void*)resource, 24uL);
}
return (void*)resource;
}

/// <summary>
/// Forwards block to igb.
/// </summary>
internal static void DestroyKpBuffer(std.SizedBlock24L* block)
{
igb(block);
}

/// <summary>
/// Forwards block to ige.
/// </summary>
internal static void DestroyKtBuffer(std.SizedBlock24G* block)
{
ige(block);
}

/// <summary>
/// The ns, nw and oa destroyers all treat their argument as oa._Bxty and call mld. The nt, nx and
/// ob destroyers all treat theirs as ob._Bxty and call mle.
/// </summary>
internal static void DestroyNsBase(std.ns* value)
{
mld((std.oa._Bxty*)value);
}

internal static void DestroyNtBase(std.nt* value)
{
mle((std.ob._Bxty*)value);
}

internal static void DestroyNwBase(std.nw* value)
{
mld((std.oa._Bxty*)value);
}

internal static void DestroyNxBase(std.nx* value)
{
mle((std.ob._Bxty*)value);
}

internal static void DestroyOaBase(std.oa* value)
{
mld((std.oa._Bxty*)value);
}

internal static void DestroyObBase(std.ob* value)
{
mle((std.ob._Bxty*)value);
}

/// <summary>
/// Treats the vector's own address as a pointer to a layer_desc pointer. No memory is read, so the
/// result is only as valid as the vector pointer. CastLayerDescPtrs returns the same value.
/// </summary>
internal static Components.LiveSet.Preview.device.layer_desc** ToLayerDescPtrPtr(std.od* vector)
{
return (Components.LiveSet.Preview.device.layer_desc**)vector;
}

internal static Components.LiveSet.Preview.device.layer_desc** CastLayerDescPtrs(std.od* vector)
{
return (Components.LiveSet.Preview.device.layer_desc**)vector;
}

/// <summary>
/// The body is empty, so nothing in the vector changes.
/// </summary>
internal static void ResetLayerDescVector(std.od* vector)
{
}

/// <summary>
/// The body is empty: the range is not touched and no storage is released.
/// </summary>
internal static void ReleaseLayerDescRange(std.SizedBlock24C* block, Components.LiveSet.Preview.device.layer_desc* _First, Components.LiveSet.Preview.device.layer_desc* _Last)
{
}

/// <summary>
/// Treats the same address as a destination_type pointer slot. CastDestinationPtrs is identical.
/// </summary>
internal static Processing.Switcher.download2.output_description_type.destination_type** ToDestinationPtrPtr(std.og* vector)
{
return (Processing.Switcher.download2.output_description_type.destination_type**)vector;
}

internal static Processing.Switcher.download2.output_description_type.destination_type** CastDestinationPtrs(std.og* vector)
{
return (Processing.Switcher.download2.output_description_type.destination_type**)vector;
}

internal static void ResetDestinationVector(std.og* vector)
{
}

/// <summary>
/// Passes the half-open range [_First, _Last) and the block, viewed as qi, to iid.
/// </summary>
internal static void DestroyDestinationRange(std.SizedBlock24P* block, Processing.Switcher.download2.output_description_type.destination_type* _First, Processing.Switcher.download2.output_description_type.destination_type* _Last)
{
iid(_First, _Last, (std.qi*)block);
}

/// <summary>
/// Treats the same address as an overlay_data pointer slot. CastOverlayPtrs is identical.
/// </summary>
internal static Processing.Switcher.device_state.overlay_data** ToOverlayPtrPtr(std.oo* vector)
{
return (Processing.Switcher.device_state.overlay_data**)vector;
}

internal static Processing.Switcher.device_state.overlay_data** CastOverlayPtrs(std.oo* vector)
{
return (Processing.Switcher.device_state.overlay_data**)vector;
}

internal static void ResetOverlayVector(std.oo* vector)
{
}

/// <summary>
/// Passes [_First, _Last) and the block, viewed as qw, to iie.
/// </summary>
internal static void DestroyOverlayRange(std.SizedBlock24L* block, Processing.Switcher.device_state.overlay_data* _First, Processing.Switcher.device_state.overlay_data* _Last)
{
iie(_First, _Last, (std.qw*)block);
}

/// <summary>
/// Returns the first allocator and ignores _Al. SelectPlAllocator, SelectDestinationAllocator,
/// SelectOverlayAllocator and SelectUlongAllocator behave the same way.
/// </summary>
internal static std.ph* SelectPhAllocator(std.ph* allocator, std.ph* _Al)
{
return allocator;
}

internal static std.pl* SelectPlAllocator(std.pl* allocator, std.pl* _Al)
{
return allocator;
}

/// <summary>
/// Compares the two values as unsigned 64-bit numbers and returns the pointer to the larger one. On
/// a tie _Left is returned; for example, 5 and 5 gives _Left.
/// </summary>
internal static ulong* MaxULongPointer(ulong* _Left, ulong* _Right)
{
ulong* result;
if ((ulong)(*(long*)_Left) >= (ulong)(*(long*)_Right))
{
result = _Left;
}
else
{
result = _Right;
}
return result;
}

internal static sbyte* AllocateCountBytes(std.pl* allocator, ulong _Count)
{
void* buffer;
if (_Count >= 4096uL)
{
buffer = ikg(_Count);
}
else if (_Count != 0uL)
{
buffer = @new(_Count);
}
else
{
buffer = null;
}
return (sbyte*)buffer;
}

internal static std.qc* ToQcPtr(std.od* vector)
{
return (std.qc*)vector;
}

internal static std.qc* CastToQcPtr(std.od* vector)
{
return (std.qc*)vector;
}

internal static std.qd* ToQdPtr(std.od* vector)
{
return (std.qd*)vector;
}

internal static std.qh* ToQhPtr(std.og* vector)
{
return (std.qh*)vector;
}

internal static std.qh* CastToQhPtr(std.og* vector)
{
return (std.qh*)vector;
}

internal static std.qi* ToQiPtr(std.og* vector)
{
return (std.qi*)vector;
}

internal static std.qv* ToQvPtr(std.oo* vector)
{
return (std.qv*)vector;
}

internal static std.qv* CastToQvPtr(std.oo* vector)
{
return (std.qv*)vector;
}

internal static std.qw* ToQwPtr(std.oo* vector)
{
return (std.qw*)vector;
}

internal static Processing.NDI.Plugins.Lib.URL.parser.KeyVal** ToKeyValPtrPtr(std.ot* vector)
{
return (Processing.NDI.Plugins.Lib.URL.parser.KeyVal**)vector;
}

internal static std.rf* ToRfPtr(std.ot* vector)
{
return (std.rf*)vector;
}

internal static void ResetKeyValVector(std.ot* vector)
{
}

internal static void DestroyKeyValRange(std.SizedBlock24G* block, Processing.NDI.Plugins.Lib.URL.parser.KeyVal* _First, Processing.NDI.Plugins.Lib.URL.parser.KeyVal* _Last)
{
iiq(_First, _Last, (std.rf*)block);
}

internal static std.oa* ToOaPtr(std.nw* value)
{
return (std.oa*)value;
}

internal static std.ph* ToPhPtr(std.nw* value)
{
return (std.ph*)value;
}

internal static std.ph* CastToPhPtr(std.nw* value)
{
return (std.ph*)value;
}

internal static std.ob* ToObPtr(std.nx* value)
{
return (std.ob*)value;
}

internal static std.ob* CastToObPtr(std.nx* value)
{
return (std.ob*)value;
}

internal static std.pl* ToPlPtr(std.nx* value)
{
return (std.pl*)value;
}

internal static std.pl* CastToPlPtr(std.nx* value)
{
return (std.pl*)value;
}

/// <summary>
/// Reports 2^64 − 1 as the limit. This matches AllocateCountBytes, which uses _Count itself as the
/// byte count.
/// </summary>
internal static ulong GetPlMaxSize(std.pl* allocator)
{
return 18446744073709551615uL;
}

internal static char* AllocateCharBuffer(std.ph* allocator, ulong _Count)
{
ulong bytes = _Count * 2uL;
if (9223372036854775807uL < _Count)
{
bytes = 18446744073709551615uL;
}
void* buffer;
if (bytes >= 4096uL)
{
buffer = ikg(bytes);
}
else if (bytes != 0uL)
{
buffer = @new(bytes);
}
else
{
buffer = null;
}
return (char*)buffer;
}

/// <summary>
/// Copies one 16-bit code unit.
/// </summary>
internal static void CopyWideChar(char* _Left, char* _Right)
{
*(ushort*)_Left = *(ushort*)_Right;
}

internal static std.qc* ToQcPtrFromRy(std.ry* value)
{
return (std.qc*)value;
}

internal static std.qc* CastToQcFromRy(std.ry* value)
{
return (std.qc*)value;
}

internal static std.qd* ToQdPtrFromRy(std.ry* value)
{
return (std.qd*)value;
}

internal static std.qh* ToQhPtrFromSb(std.sb* value)
{
return (std.qh*)value;
}

internal static std.qh* CastToQhFromSb(std.sb* value)
{
return (std.qh*)value;
}

internal static std.qi* ToQiPtrFromSb(std.sb* value)
{
return (std.qi*)value;
}

internal static std.qv* ToQvPtrFromSj(std.sj* value)
{
return (std.qv*)value;
}

internal static std.qv* CastToQvFromSj(std.sj* value)
{
return (std.qv*)value;
}

internal static std.qw* ToQwPtrFromSj(std.sj* value)
{
return (std.qw*)value;
}

internal static std.rf* ToRfPtrFromSn(std.sn* value)
{
return (std.rf*)value;
}

internal static Processing.NDI.Plugins.Lib.URL.parser.KeyVal** CastToKeyValPtrPtr(std.ot* vector)
{
return (Processing.NDI.Plugins.Lib.URL.parser.KeyVal**)vector;
}

internal static std.so* ToSoPtrFromOt(std.ot* vector)
{
return (std.so*)vector;
}

internal static std.oa* CastToOaPtr(std.nw* value)
{
return (std.oa*)value;
}

/// <summary>
/// 2^63 − 1 is the largest char count whose doubled byte size still fits in 64 bits. It matches the
/// saturation check in AllocateCharBuffer.
/// </summary>
internal static ulong GetPhMaxSize(std.ph* allocator)
{
return 9223372036854775807uL;
}

internal static std.so* ToSoPtrFromSn(std.sn* value)
{
return (std.so*)value;
}

internal static std.so* CastToSoFromOt(std.ot* vector)
{
return (std.so*)vector;
}

internal static std.so* CastToSoFromSn(std.sn* value)
{
return (std.so*)value;
}

/// <summary>
/// Returns the pointer to the smaller unsigned value. On a tie _Left is returned, because the test
/// is _Right &gt;= _Left.
/// </summary>
internal static ulong* MinULongPointer(ulong* _Left, ulong* _Right)
{
ulong* result;
if ((ulong)(*(long*)_Right) >= (ulong)(*(long*)_Left))
{
result = _Left;
}
else
{
result = _Right;
}
return result;
}

internal static sbyte* PassThroughSbytePtr(sbyte* _Ptr)
{
return _Ptr;
}

/// <summary>
/// The body is empty; the range and allocator are ignored.
/// </summary>
internal static void ReleaseLayerDescStorage(Components.LiveSet.Preview.device.layer_desc* _First, Components.LiveSet.Preview.device.layer_desc* _Last, std.qd* _Al)
{
}

internal static char* PassThroughCharPtr(char* _Ptr)
{
return _Ptr;
}

/// <summary>
/// Ignores the tag and initialises target through mli, viewing it as its ob part. ConstructOneNx
/// does the same and also ignores its allocator argument.
/// </summary>
internal static std.nx* ConstructZeroedNx(std.nx* target, std._Zero_then_variadic_args_t tag)
{
mli((std.ob*)target);
return target;
}

internal static char** PassThroughCharPtrPtr(char** _Val)
{
return _Val;
}

/// <summary>
/// The body is empty, so the pointed-to buffer is not freed.
/// </summary>
internal static void DestroyCharPtrSlot(std.ph* allocator, char** _Ptr)
{
}

/// <summary>
/// Copies the 8-byte pointer value from source into the slot; the allocator is unused.
/// CopySbytePtrSlot does the same for sbyte pointers.
/// </summary>
internal static void CopyCharPtrSlot(std.ph* allocator, char** _Ptr, char** source)
{
*(long*)_Ptr = *(long*)source;
}

internal static sbyte** PassThroughSbytePtrPtr(sbyte** _Val)
{
return _Val;
}

internal static void DestroySbytePtrSlot(std.pl* allocator, sbyte** _Ptr)
{
}

internal static void CopySbytePtrSlot(std.pl* allocator, sbyte** _Ptr, sbyte** source)
{
*(long*)_Ptr = *(long*)source;
}

internal static void* AllocateBytesChecked(ulong _Bytes)
{
if (_Bytes >= 4096uL)
{
return ikg(_Bytes);
}
if (_Bytes != 0uL)
{
return @new(_Bytes);
}
return null;
}

/// <summary>
/// Returns _Count × 2 as a byte size, or 2^64 − 1 when _Count exceeds 2^63 − 1. The product is
/// computed before the check and is discarded when it would overflow.
/// </summary>
internal static ulong SaturatingDoubleCount(ulong _Count)
{
ulong bytes = _Count * 2uL;
ulong result;
if (9223372036854775807uL >= _Count)
{
result = bytes;
}
else
{
result = 18446744073709551615uL;
}
bytes = result;
return bytes;
}

internal static void ResetLayerDescRange(std.SizedBlock24C* block, Components.LiveSet.Preview.device.layer_desc* first, Components.LiveSet.Preview.device.layer_desc* last)
{
}

/// <summary>
/// Forwards to ikl with the block viewed as qd; ikl's result is not returned.
/// </summary>
internal static void MoveLayerDescRange(std.SizedBlock24C* block, Components.LiveSet.Preview.device.layer_desc* _First, Components.LiveSet.Preview.device.layer_desc* _Last, Components.LiveSet.Preview.device.layer_desc* _Dest)
{
ikl(_First, _Last, _Dest, (std.qd*)block);
}

/// <summary>
/// 461168601842738790 is floor((2^64 − 1) / 40), the largest count whose size at 40 bytes per
/// element fits in 64 bits. GetLayerDescAllocMax returns the same value.
/// </summary>
internal static ulong GetLayerDescMaxCount(std.SizedBlock24C* block)
{
return 461168601842738790uL;
}

internal static Components.LiveSet.Preview.device.layer_desc* AllocateLayerDescs(std.qd* allocator, ulong _Count)
{
ulong bytes = _Count * 40uL;
if (461168601842738790uL < _Count)
{
bytes = 18446744073709551615uL;
}
void* buffer;
if (bytes >= 4096uL)
{
buffer = ikg(bytes);
}
else if (bytes != 0uL)
{
buffer = @new(bytes);
}
else
{
buffer = null;
}
return (Components.LiveSet.Preview.device.layer_desc*)buffer;
}

/// <summary>
/// floor((2^64 − 1) / 24), the overflow limit for 24-byte destination_type elements.
/// </summary>
internal static ulong GetDestinationMaxCount(std.SizedBlock24P* block)
{
return 768614336404564650uL;
}

internal static Processing.Switcher.download2.output_description_type.destination_type* AllocateDestinations(std.qi* allocator, ulong _Count)
{
ulong bytes = _Count * 24uL;
if (768614336404564650uL < _Count)
{
bytes = 18446744073709551615uL;
}
void* buffer;
if (bytes >= 4096uL)
{
buffer = ikg(bytes);
}
else if (bytes != 0uL)
{
buffer = @new(bytes);
}
else
{
buffer = null;
}
return (Processing.Switcher.download2.output_description_type.destination_type*)buffer;
}

/// <summary>
/// floor((2^64 − 1) / 584), the limit for 584-byte overlay_data elements.
/// </summary>
internal static ulong GetOverlayMaxCount(std.SizedBlock24L* block)
{
return 31586890537173889uL;
}

internal static Processing.Switcher.device_state.overlay_data* AllocateOverlays(std.qw* allocator, ulong _Count)
{
ulong bytes = _Count * 584uL;
if (31586890537173889uL < _Count)
{
bytes = 18446744073709551615uL;
}
void* buffer;
if (bytes >= 4096uL)
{
buffer = ikg(bytes);
}
else if (bytes != 0uL)
{
buffer = @new(bytes);
}
else
{
buffer = null;
}
return (Processing.Switcher.device_state.overlay_data*)buffer;
}

internal static std.rf* PassThroughRfPtr(std.rf* value)
{
return value;
}

internal static std.pl* PassThroughPlPtr(std.pl* value)
{
return value;
}

internal static ulong GetLayerDescAllocMax(std.qd* allocator)
{
return 461168601842738790uL;
}

internal static std.qd* CastToQdPtr(std.od* vector)
{
return (std.qd*)vector;
}

/// <summary>
/// Makes the same call as MoveLayerDescRange; the tag only selects this overload.
/// </summary>
internal static void MoveLayerDescRangeWithAllocator(std.SizedBlock24C* block, Components.LiveSet.Preview.device.layer_desc* _First, Components.LiveSet.Preview.device.layer_desc* _Last, Components.LiveSet.Preview.device.layer_desc* _Dest, std.hk tag)
{
ikl(_First, _Last, _Dest, (std.qd*)block);
}

internal static ulong GetDestinationAllocMax(std.qi* allocator)
{
return 768614336404564650uL;
}

internal static std.qi* CastToQiPtr(std.og* vector)
{
return (std.qi*)vector;
}

internal static ulong GetOverlayAllocMax(std.qw* allocator)
{
return 31586890537173889uL;
}

internal static std.qw* CastToQwPtr(std.oo* vector)
{
return (std.qw*)vector;
}

internal static std.qd* CastToQdFromRy(std.ry* value)
{
return (std.qd*)value;
}

internal static std.qi* CastToQiFromSb(std.sb* value)
{
return (std.qi*)value;
}

internal static std.qw* CastToQwFromSj(std.sj* value)
{
return (std.qw*)value;
}

internal static std.ph* PassThroughPhPtr(std.ph* _Arg)
{
return _Arg;
}

/// <summary>
/// Initialises target through mlh, viewing it as oa. The tag and _Val1 are not used.
/// </summary>
internal static std.nw* ConstructOneNw(std.nw* target, std._One_then_variadic_args_t tag, std.ph* _Val1)
{
mlh((std.oa*)target);
return target;
}

internal static std.pl* PassThroughPlArg(std.pl* _Arg)
{
return _Arg;
}

internal static std.nx* ConstructOneNx(std.nx* target, std._One_then_variadic_args_t tag, std.pl* _Val1)
{
mli((std.ob*)target);
return target;
}

internal static void ReleaseLayerDescPair(Components.LiveSet.Preview.device.layer_desc* first, Components.LiveSet.Preview.device.layer_desc* last, std.qd* allocator, std.hk tag)
{
}

internal static char** PassThroughCharPtrArg(char** _Arg)
{
return _Arg;
}

internal static sbyte** PassThroughSbytePtrArg(sbyte** _Arg)
{
return _Arg;
}

/// <summary>
/// Returns _Count × 40, or 2^64 − 1 above the limit. Example: 10 gives 400.
/// </summary>
internal static ulong SaturatingLayerDescCount(ulong _Count)
{
ulong bytes = _Count * 40uL;
ulong result;
if (461168601842738790uL >= _Count)
{
result = bytes;
}
else
{
result = 18446744073709551615uL;
}
bytes = result;
return bytes;
}

/// <summary>
/// Returns _Count × 24, or 2^64 − 1 above the limit. Example: 10 gives 240.
/// </summary>
internal static ulong SaturatingDestinationCount(ulong _Count)
{
ulong bytes = _Count * 24uL;
ulong result;
if (768614336404564650uL >= _Count)
{
result = bytes;
}
else
{
result = 18446744073709551615uL;
}
bytes = result;
return bytes;
}

/// <summary>
/// Returns _Count × 584, or 2^64 − 1 above the limit. Example: 3 gives 1752.
/// </summary>
internal static ulong SaturatingOverlayCount(ulong _Count)
{
ulong bytes = _Count * 584uL;
ulong result;
if (31586890537173889uL >= _Count)
{
result = bytes;
}
else
{
result = 18446744073709551615uL;
}
bytes = result;
return bytes;
}

/// <summary>
/// Reads the address stored in each slot and divides their byte difference by 40. Example:
/// addresses 1000 and 1120 are 120 bytes apart, giving 3. If _Last is before _First, the count is
/// negative.
/// </summary>
internal static long CountLayerDescBetween(Components.LiveSet.Preview.device.layer_desc** _First, Components.LiveSet.Preview.device.layer_desc** _Last)
{
return (*(long*)_Last - *(long*)_First) / 40L;
}

/// <summary>
/// Same computation with 24-byte elements: 72 bytes apart gives 3.
/// </summary>
internal static long CountDestinationsBetween(Processing.Switcher.download2.output_description_type.destination_type** _First, Processing.Switcher.download2.output_description_type.destination_type** _Last)
{
return (*(long*)_Last - *(long*)_First) / 24L;
}

/// <summary>
/// Same computation with 584-byte elements: 1168 bytes apart gives 2.
/// </summary>
internal static long CountOverlaysBetween(Processing.Switcher.device_state.overlay_data** _First, Processing.Switcher.device_state.overlay_data** _Last)
{
return (*(long*)_Last - *(long*)_First) / 584L;
}

internal static void ResetAbpBuffer(std.abp* buffer)
{
}

internal static Processing.Switcher.download2.output_description_type.destination_type* PassThroughDestinationPtr(Processing.Switcher.download2.output_description_type.destination_type* _Ptr)
{
return _Ptr;
}

internal static Processing.Switcher.device_state.overlay_data* PassThroughOverlayPtr(Processing.Switcher.device_state.overlay_data* _Ptr)
{
return _Ptr;
}

/// <summary>
/// Views the element as an address and calls mlx on it. The allocator is unused, and no memory is
/// freed.
/// </summary>
internal static void DestroyDestinationAt(std.qi* allocator, Processing.Switcher.download2.output_description_type.destination_type* _Ptr)
{
mlx((FrameWork.Communication3.implementation.address*)_Ptr);
}

/// <summary>
/// Calls mlj on the element; its storage is not freed.
/// </summary>
internal static void DestroyOverlayAt(std.qw* allocator, Processing.Switcher.device_state.overlay_data* _Ptr)
{
mlj(_Ptr);
}

internal static Processing.NDI.Plugins.Lib.URL.parser.KeyVal* PassThroughKeyValPtr(Processing.NDI.Plugins.Lib.URL.parser.KeyVal* _Ptr)
{
return _Ptr;
}

internal static std._Unused_parameter* PassThroughUnusedParameter(std._Unused_parameter* value, std.hk* tag)
{
return value;
}

internal static Components.LiveSet.Preview.device.layer_desc* PassThroughLayerDescPtr(Components.LiveSet.Preview.device.layer_desc* _Ptr)
{
return _Ptr;
}

/// <summary>
/// Same division as CountLayerDescBetween; the iterator tag only selects this overload.
/// </summary>
internal static long CountLayerDescIteratorDistance(Components.LiveSet.Preview.device.layer_desc** _First, Components.LiveSet.Preview.device.layer_desc** _Last, std.random_access_iterator_tag tag)
{
return (*(long*)_Last - *(long*)_First) / 40L;
}

internal static Components.LiveSet.Preview.device.layer_desc* AdvanceLayerDescPtr(Components.LiveSet.Preview.device.layer_desc* _Src, long offset)
{
return _Src;
}

/// <summary>
/// Stores the raw element pointer into the iterator slot.
/// </summary>
internal static void AssignLayerDescIterator(Components.LiveSet.Preview.device.layer_desc** _It, Components.LiveSet.Preview.device.layer_desc* _UIt)
{
*(long*)_It = (long)_UIt;
}

internal static Processing.Switcher.download2.output_description_type.destination_type* PassThroughDestinationArg(Processing.Switcher.download2.output_description_type.destination_type* _Ptr)
{
return _Ptr;
}

internal static long CountDestinationIteratorDistance(Processing.Switcher.download2.output_description_type.destination_type** _First, Processing.Switcher.download2.output_description_type.destination_type** _Last, std.random_access_iterator_tag tag)
{
return (*(long*)_Last - *(long*)_First) / 24L;
}

internal static Processing.Switcher.download2.output_description_type.destination_type* AdvanceDestinationPtr(Processing.Switcher.download2.output_description_type.destination_type* _Src, long offset)
{
return _Src;
}

internal static void AssignDestinationIterator(Processing.Switcher.download2.output_description_type.destination_type** _It, Processing.Switcher.download2.output_description_type.destination_type* _UIt)
{
*(long*)_It = (long)_UIt;
}

internal static Processing.Switcher.device_state.overlay_data* PassThroughOverlayArg(Processing.Switcher.device_state.overlay_data* _Ptr)
{
return _Ptr;
}

internal static long CountOverlayIteratorDistance(Processing.Switcher.device_state.overlay_data** _First, Processing.Switcher.device_state.overlay_data** _Last, std.random_access_iterator_tag tag)
{
return (*(long*)_Last - *(long*)_First) / 584L;
}

internal static Processing.Switcher.device_state.overlay_data* AdvanceOverlayPtr(Processing.Switcher.device_state.overlay_data* _Src, long offset)
{
return _Src;
}

internal static void AssignOverlayIterator(Processing.Switcher.device_state.overlay_data** _It, Processing.Switcher.device_state.overlay_data* _UIt)
{
*(long*)_It = (long)_UIt;
}

/// <summary>
/// Calls mlx on the destination viewed as an address, then frees 24 bytes only when bit 0 of flags
/// is set. The pointer is returned either way.
/// </summary>
internal static void* DeleteDestinationObject(Processing.Switcher.download2.output_description_type.destination_type* destination, uint flags)
{
mlx((FrameWork.Communication3.implementation.address*)destination);
if ((flags & 1u) != 0u)
{
delete((void*)destination, 24uL);
}
return (void*)destination;
}

/// <summary>
/// Calls mlj, then frees the 584-byte block only when bit 0 of flags is set.
/// </summary>
internal static void* DeleteOverlayObject(Processing.Switcher.device_state.overlay_data* overlay, uint flags)
{
mlj(overlay);
if ((flags & 1u) != 0u)
{
delete((void*)overlay, 584uL);
}
return (void*)overlay;
}

internal static void DestroyDestinationObject(Processing.Switcher.download2.output_description_type.destination_type* destination)
{
mlx((FrameWork.Communication3.implementation.address*)destination);
}

/// <summary>
/// Forwards block to img.
/// </summary>
internal static void DestroyDestinationBase(std.SizedBlock24P* block)
{
img(block);
}

internal static Components.LiveSet.Preview.device.layer_desc* PassThroughLayerDescValue(Components.LiveSet.Preview.device.layer_desc* _Ptr)
{
return _Ptr;
}

internal static Components.LiveSet.Preview.device.layer_desc* PassThroughLayerDescArg(Components.LiveSet.Preview.device.layer_desc* _Arg)
{
return _Arg;
}

internal static Components.LiveSet.Preview.device.layer_desc* PassThroughLayerDescAlt(Components.LiveSet.Preview.device.layer_desc* _Arg)
{
return _Arg;
}

internal static Processing.Switcher.download2.output_description_type.destination_type* PassThroughDestinationAlt(Processing.Switcher.download2.output_description_type.destination_type* _Arg)
{
return _Arg;
}

internal static Processing.Switcher.device_state.overlay_data* PassThroughOverlayAlt(Processing.Switcher.device_state.overlay_data* _Arg)
{
return _Arg;
}

/// <summary>
/// Passes the destination slot and source to mlk; the allocator is unused.
/// </summary>
internal static void ConstructOverlayRange(std.qw* allocator, Processing.Switcher.device_state.overlay_data* _Ptr, Processing.Switcher.device_state.overlay_data* source)
{
mlk(_Ptr, source);
}

internal static std.qi* SelectDestinationAllocator(std.qi* allocator, std.qi* _Al)
{
return allocator;
}

internal static std.qw* SelectOverlayAllocator(std.qw* allocator, std.qw* _Al)
{
return allocator;
}

/// <summary>
/// Forwards to ikn with the block viewed as qi and returns its result unchanged.
/// </summary>
internal static Processing.Switcher.download2.output_description_type.destination_type* MoveDestinationRange(std.SizedBlock24P* block, Processing.Switcher.download2.output_description_type.destination_type* _First, Processing.Switcher.download2.output_description_type.destination_type* _Last, Processing.Switcher.download2.output_description_type.destination_type* _Dest)
{
return ikn(_First, _Last, _Dest, (std.qi*)block);
}

/// <summary>
/// Forwards to ikp with the block viewed as qw and returns its result.
/// </summary>
internal static Processing.Switcher.device_state.overlay_data* MoveOverlayRange(std.SizedBlock24L* block, Processing.Switcher.device_state.overlay_data* _First, Processing.Switcher.device_state.overlay_data* _Last, Processing.Switcher.device_state.overlay_data* _Dest)
{
return ikp(_First, _Last, _Dest, (std.qw*)block);
}

internal static std.qi* PassThroughDestinationAllocator(std.qi* _Arg)
{
return _Arg;
}

internal static std.qw* PassThroughOverlayAllocator(std.qw* _Arg)
{
return _Arg;
}

/// <summary>
/// Copies the value of dwr into dwl.
/// </summary>
internal static void SyncSecondaryStatics()
{
dwl = dwr;
}

/// <summary>
/// Calls mnq, then frees 40 bytes only when bit 0 of flags is set. The file pointer is returned
/// either way.
/// </summary>
internal static void* DeleteFileHandle(FrameWork.OpenGL.resource.@file* file, uint flags)
{
mnq(file);
if ((flags & 1u) != 0u)
{
delete((void*)file, 40uL);
}
return (void*)file;
}

/// <summary>
/// Forwards block to ioc.
/// </summary>
internal static void DestroyUlongBase(std.SizedBlock24V* block)
{
ioc(block);
}

internal static std.aom* SelectUlongAllocator(std.aom* allocator, std.aom* _Al)
{
return allocator;
}

internal static ulong** ToUlongPtrPtr(std.aon* node)
{
return (ulong**)node;
}

internal static ulong** CastToUlongPtrPtr(std.aon* node)
{
return (ulong**)node;
}

internal static std.aom* ToUlongAllocatorPtr(std.aon* node)
{
return (std.aom*)node;
}

internal static std.aom* ToUlongAllocatorFromAoo(std.aoo* value)
{
return (std.aom*)value;
}

internal static std.aop* ToUlongPairPtr(std.aon* node)
{
return (std.aop*)node;
}

internal static std.aop* CastToUlongPairPtr(std.aon* node)
{
return (std.aop*)node;
}

internal static std.aom* CastToUlongAllocatorPtr(std.aon* node)
{
return (std.aom*)node;
}

internal static void ResetUlongNodeBase(std.aon* node)
{
}

internal static void ResetUlongRange(std.SizedBlock24V* block, ulong* _First, ulong* _Last)
{
}

/// <summary>
/// floor((2^64 − 1) / 8), the limit for 8-byte ulong elements. GetUlongAllocMax returns the same
/// value.
/// </summary>
internal static ulong GetUlongMaxCount(std.SizedBlock24V* block)
{
return 2305843009213693951uL;
}

internal static ulong* AllocateUlongs(std.aom* allocator, ulong _Count)
{
ulong bytes = _Count * 8uL;
if (2305843009213693951uL < _Count)
{
bytes = 18446744073709551615uL;
}
void* buffer;
if (bytes >= 4096uL)
{
buffer = ikg(bytes);
}
else if (bytes != 0uL)
{
buffer = @new(bytes);
}
else
{
buffer = null;
}
return (ulong*)buffer;
}

internal static std.aop* ToUlongPairFromAoo(std.aoo* value)
{
return (std.aop*)value;
}

internal static std.aop* CastToUlongPairFromAoo(std.aoo* value)
{
return (std.aop*)value;
}

internal static std.aom* CastToUlongAllocatorFromAoo(std.aoo* value)
{
return (std.aom*)value;
}

internal static ulong GetUlongAllocMax(std.aom* allocator)
{
return 2305843009213693951uL;
}

/// <summary>
/// Compares as signed ints; on a tie _Left is returned. Example: −1 against 2 returns _Right.
/// </summary>
internal static int* MaxIntPointer(int* _Left, int* _Right)
{
int* result;
if ((*(int*)_Left) >= (*(int*)_Right))
{
result = _Left;
}
else
{
result = _Right;
}
return result;
}

/// <summary>
/// The argument order is reversed: 'from' goes first and target second to iqw. CopyArrayAllToAqh
/// does the same with iqx.
/// </summary>
internal static void CopyArrayAllToAqg(FrameWork.OpenGL.aqg* target, FrameWork.OpenGL.array_all* from)
{
iqw(from, target);
}

internal static void CopyArrayAllToAqh(FrameWork.OpenGL.aqh* target, FrameWork.OpenGL.array_all* from)
{
iqx(from, target);
}

/// <summary>
/// Widens both floats to double before comparing. _Right is returned only when it is strictly
/// smaller, so a tie or any NaN comparison returns _Left.
/// </summary>
internal static float* MinFloatPointer(float* _Left, float* _Right)
{
if ((double)(*_Right) < (double)(*_Left))
{
return _Right;
}
return _Left;
}

/// <summary>
/// Compares as signed ints and returns _Right only when it is strictly smaller; a tie returns
/// _Left.
/// </summary>
internal static int* MinIntPointer(int* _Left, int* _Right)
{
int* result;
if ((*(int*)_Right) >= (*(int*)_Left))
{
result = _Left;
}
else
{
result = _Right;
}
return result;
}

/// <summary>
/// Forwards to irc with the block viewed as aom and returns its result.
/// </summary>
internal static ulong* MoveUlongRange(std.SizedBlock24V* block, ulong* _First, ulong* _Last, ulong* _Dest)
{
return irc(_First, _Last, _Dest, (std.aom*)block);
}

internal static void ReleaseUlongRange(ulong* _First, ulong* _Last, std.aom* _Al)
{
}

/// <summary>
/// Returns _Count × 8, or 2^64 − 1 above the limit. Example: 5 gives 40.
/// </summary>
internal static ulong SaturatingUlongCount(ulong _Count)
{
ulong bytes = _Count * 8uL;
ulong result;
if (2305843009213693951uL >= _Count)
{
result = bytes;
}
else
{
result = 18446744073709551615uL;
}
bytes = result;
return bytes;
}

/// <summary>
/// Reads the base address from the first 8 bytes of block and adds _Pos × 8 bytes. Example: _Pos 3
/// gives base + 24. The caller must keep _Pos within the block, because no size is consulted.
/// CastOffsetUlongPtr is identical.
/// </summary>
internal static ulong* OffsetUlongPtr(std.SizedBlock24V* block, ulong _Pos)
{
return (ulong*)((long)(_Pos * 8uL) + *(long*)block);
}

internal static ulong* CastOffsetUlongPtr(std.SizedBlock24V* block, ulong _Pos)
{
return (ulong*)((long)(_Pos * 8uL) + *(long*)block);
}

/// <summary>
/// Picks a target value from the dimensions; xres is never read. zres −6 is tested first and
/// decides the result regardless of the other arguments. With zres 1, yres 1 gives its own value
/// whatever is_array is; otherwise is_array chooses between two values. Any other zres, including
/// 0, takes the last pair, again chosen by is_array. Example: (640, 480, 1, false) returns 3553,
/// and (640, 480, 4, true) returns 35866.
/// </summary>
internal static uint GetTextureTarget(int xres, int yres, int zres, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool is_array)
{
if (zres == -6)
{
return 34067u;
}
if (zres == 1)
{
if (yres == 1)
{
return 3552u;
}
uint flatTarget;
if (!is_array)
{
flatTarget = 3553u;
}
else
{
flatTarget = 35864u;
}
return flatTarget;
}
uint volumeTarget;
if (!is_array)
{
volumeTarget = 32879u;
}
else
{
volumeTarget = 35866u;
}
return volumeTarget;
}

/// <summary>
/// Forwards all four arguments unchanged, so both methods always agree.
/// </summary>
internal static uint GetTextureBindingTarget(int xres, int yres, int zres, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool is_array)
{
return GetTextureTarget(xres, yres, zres, is_array);
}

internal static std.aom* PassThroughUlongAllocator(std.aom* _Arg)
{
return _Arg;
}

/// <summary>
/// Divides the byte difference by 8 with a right shift by 3. Example: slots 64 bytes apart give 8.
/// </summary>
internal static long CountUlongIteratorDistance(ulong** _First, ulong** _Last)
{
return (*(long*)_Last - *(long*)_First) >> 3;
}

internal static void ReleaseUlongRangeWithAllocator(ulong* first, ulong* last, std.aom* allocator, std.hk tag)
{
}

internal static std.aom* PassThroughUlongAllocatorAlt(std.aom* allocator)
{
return allocator;
}

/// <summary>
/// As in the other array copy helpers, the source goes first to jkz and target second.
/// </summary>
internal static void CopyArrayAqoToAqq(FrameWork.OpenGL.aqq* target, FrameWork.OpenGL.aqo* from)
{
jkz(from, target);
}
}
