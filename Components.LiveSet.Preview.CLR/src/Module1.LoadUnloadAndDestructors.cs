/*
 * Static helpers that work on raw native memory and on the module's shared static state. Teardown
 * helpers call a per-type routine and, when bit 0 of flags is set, release a block of a fixed byte
 * size. Row converters walk a bitmap one row at a time and pass four components per pixel. The
 * lens_flare_desc helpers treat each element as 32 bytes for pointer steps, counts and allocation
 * sizes. A PreviewControl is reached through a GCHandle kept in the first 8 bytes of a kd: the
 * handle is allocated first, then set or read, and freed last. The unload path shares RetryCount,
 * PendingFlags, hzz, hzy, iab and iae with the exit and shutdown checks.
 */
using System;
using System.Diagnostics;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using Components.LiveSet.Preview.CLR;
using FrameWork.Bitmaps;
using FrameWork.Bitmaps.io;
using FrameWork.OpenGL;
using FrameWork.Threads;
using j;
using std;

internal partial class Module1
{
    /// <summary>
    /// Returns 1 whatever the pointer, without reading it, so a null argument is accepted. The
    /// StatusA and StatusB helpers that follow have the same form, each returning 1 for its own
    /// pointer type.
    /// </summary>
    internal static unsafe int ArkStatusA(ark* a)
    {
        return 1;
    }

    internal static unsafe int ArlStatusA(arl* a)
    {
        return 1;
    }

    internal static unsafe int ArlStatusB(arl* a)
    {
        return 1;
    }

    internal static unsafe int AsoStatusA(Block64Slot42* a)
    {
        return 1;
    }

    internal static unsafe int AsoStatusB(Block64Slot42* a)
    {
        return 1;
    }

    internal static unsafe int AspStatusA(Block64Slot37* a)
    {
        return 1;
    }

    internal static unsafe int AspStatusB(Block64Slot37* a)
    {
        return 1;
    }

    internal static unsafe int AsqStatusA(Block64Slot40* a)
    {
        return 1;
    }

    internal static unsafe int AsqStatusB(Block64Slot40* a)
    {
        return 1;
    }

    internal static unsafe int AsrStatusA(Block64Slot35* a)
    {
        return 1;
    }

    internal static unsafe int AsrStatusB(Block64Slot35* a)
    {
        return 1;
    }

    internal static unsafe int AssStatusA(Block64Slot41* a)
    {
        return 1;
    }

    internal static unsafe int AssStatusB(Block64Slot41* a)
    {
        return 1;
    }

    internal static unsafe int AstStatusA(Block64Slot36* a)
    {
        return 1;
    }

    internal static unsafe int AstStatusB(Block64Slot36* a)
    {
        return 1;
    }

    internal static unsafe int AsuStatusA(Block64Slot33* a)
    {
        return 1;
    }

    internal static unsafe int AsuStatusB(Block64Slot33* a)
    {
        return 1;
    }

    internal static unsafe int AsvStatusA(Block64Slot34* a)
    {
        return 1;
    }

    internal static unsafe int AsvStatusB(Block64Slot34* a)
    {
        return 1;
    }

    internal static unsafe int AqxStatusA(aqx* a)
    {
        return 1;
    }

    internal static unsafe int AqxStatusB(aqx* a)
    {
        return 1;
    }

    internal static unsafe int AqyStatusA(aqy* a)
    {
        return 1;
    }

    internal static unsafe int AqyStatusB(aqy* a)
    {
        return 1;
    }

    internal static unsafe int AqzStatusA(aqz* a)
    {
        return 1;
    }

    internal static unsafe int AqzStatusB(aqz* a)
    {
        return 1;
    }

    internal static unsafe int AraStatusA(ara* a)
    {
        return 1;
    }

    internal static unsafe int AraStatusB(ara* a)
    {
        return 1;
    }

    internal static unsafe int ArbStatusA(arb* a)
    {
        return 1;
    }

    internal static unsafe int ArbStatusB(arb* a)
    {
        return 1;
    }

    internal static unsafe int ArcStatusA(arc* a)
    {
        return 1;
    }

    internal static unsafe int ArcStatusB(arc* a)
    {
        return 1;
    }

    internal static unsafe int ArdStatusA(ard* a)
    {
        return 1;
    }

    internal static unsafe int ArdStatusB(ard* a)
    {
        return 1;
    }

    internal static unsafe int AreStatusA(are* a)
    {
        return 1;
    }

    internal static unsafe int AreStatusB(are* a)
    {
        return 1;
    }

    internal static unsafe int AshStatusA(Block64Slot32* a)
    {
        return 1;
    }

    internal static unsafe int AshStatusB(Block64Slot32* a)
    {
        return 1;
    }

    internal static unsafe int AsiStatusA(Block64Slot29* a)
    {
        return 1;
    }

    internal static unsafe int AsiStatusB(Block64Slot29* a)
    {
        return 1;
    }

    internal static unsafe int AsjStatusA(Block64Slot30* a)
    {
        return 1;
    }

    internal static unsafe int AsjStatusB(Block64Slot30* a)
    {
        return 1;
    }

    internal static unsafe int AskStatusA(Block64Slot28* a)
    {
        return 1;
    }

    internal static unsafe int AskStatusB(Block64Slot28* a)
    {
        return 1;
    }

    internal static unsafe int AslStatusA(Block64Slot31* a)
    {
        return 1;
    }

    internal static unsafe int AslStatusB(Block64Slot31* a)
    {
        return 1;
    }

    internal static unsafe int AsmStatusA(Block64Slot26* a)
    {
        return 1;
    }

    internal static unsafe int AsmStatusB(Block64Slot26* a)
    {
        return 1;
    }

    internal static unsafe int AsnStatusA(Block64Slot27* a)
    {
        return 1;
    }

    internal static unsafe int AsnStatusB(Block64Slot27* a)
    {
        return 1;
    }

    internal static unsafe int ArzStatusA(Block64Slot25* a)
    {
        return 1;
    }

    internal static unsafe int ArzStatusB(Block64Slot25* a)
    {
        return 1;
    }

    internal static unsafe int AsaStatusA(Block64Slot22* a)
    {
        return 1;
    }

    internal static unsafe int AsaStatusB(Block64Slot22* a)
    {
        return 1;
    }

    internal static unsafe int AsbStatusA(Block64Slot23* a)
    {
        return 1;
    }

    internal static unsafe int AsbStatusB(Block64Slot23* a)
    {
        return 1;
    }

    internal static unsafe int AscStatusA(Block64Slot20* a)
    {
        return 1;
    }

    internal static unsafe int AscStatusB(Block64Slot20* a)
    {
        return 1;
    }

    internal static unsafe int AsdStatusA(Block64Slot24* a)
    {
        return 1;
    }

    internal static unsafe int AsdStatusB(Block64Slot24* a)
    {
        return 1;
    }

    internal static unsafe int AseStatusA(Block64Slot21* a)
    {
        return 1;
    }

    internal static unsafe int AseStatusB(Block64Slot21* a)
    {
        return 1;
    }

    internal static unsafe int AsfStatusA(Block64Slot18* a)
    {
        return 1;
    }

    internal static unsafe int AsfStatusB(Block64Slot18* a)
    {
        return 1;
    }

    internal static unsafe int AsgStatusA(Block64Slot19* a)
    {
        return 1;
    }

    internal static unsafe int AsgStatusB(Block64Slot19* a)
    {
        return 1;
    }

    internal static unsafe int AtdStatusA(Block64Slot48* a)
    {
        return 1;
    }

    internal static unsafe int AtdStatusB(Block64Slot48* a)
    {
        return 1;
    }

    internal static unsafe int AteStatusA(Block64Slot49* a)
    {
        return 1;
    }

    internal static unsafe int AteStatusB(Block64Slot49* a)
    {
        return 1;
    }

    internal static unsafe int AtfStatusA(Block64Slot39* a)
    {
        return 1;
    }

    internal static unsafe int AtfStatusB(Block64Slot39* a)
    {
        return 1;
    }

    internal static unsafe int AtgStatusA(Block64Slot38* a)
    {
        return 1;
    }

    internal static unsafe int AtgStatusB(Block64Slot38* a)
    {
        return 1;
    }

    /// <summary>
    /// Returns 4 without touching the argument. Every CodeA and CodeB helper that follows returns
    /// the same constant for its own pointer type.
    /// </summary>
    internal static unsafe int AqmCodeA(Block64Slot53* a)
    {
        return 4;
    }

    internal static unsafe int AqmCodeB(Block64Slot53* a)
    {
        return 4;
    }

    internal static unsafe int AthCodeA(Block64Slot54* a)
    {
        return 4;
    }

    internal static unsafe int AthCodeB(Block64Slot54* a)
    {
        return 4;
    }

    internal static unsafe int AtiCodeA(Block64Slot55* a)
    {
        return 4;
    }

    internal static unsafe int AtiCodeB(Block64Slot55* a)
    {
        return 4;
    }

    internal static unsafe int AqnCodeA(Block64Slot56* a)
    {
        return 4;
    }

    internal static unsafe int AqnCodeB(Block64Slot56* a)
    {
        return 4;
    }

    internal static unsafe int AtjCodeA(Block64Slot59* a)
    {
        return 4;
    }

    internal static unsafe int AtjCodeB(Block64Slot59* a)
    {
        return 4;
    }

    internal static unsafe int AtkCodeA(Block64Slot60* a)
    {
        return 4;
    }

    internal static unsafe int AtkCodeB(Block64Slot60* a)
    {
        return 4;
    }

    internal static unsafe int AtlCodeA(Block64Slot57* a)
    {
        return 4;
    }

    internal static unsafe int AtlCodeB(Block64Slot57* a)
    {
        return 4;
    }

    internal static unsafe int AtmCodeA(Block64Slot58* a)
    {
        return 4;
    }

    internal static unsafe int AtmCodeB(Block64Slot58* a)
    {
        return 4;
    }

    internal static unsafe int AtnCodeA(Block64Slot01* a)
    {
        return 4;
    }

    internal static unsafe int AtnCodeB(Block64Slot01* a)
    {
        return 4;
    }

    internal static unsafe int AtoCodeA(Block64Slot02* a)
    {
        return 4;
    }

    internal static unsafe int AtoCodeB(Block64Slot02* a)
    {
        return 4;
    }

    internal static unsafe int AtpCodeA(atp* a)
    {
        return 4;
    }

    internal static unsafe int AtpCodeB(atp* a)
    {
        return 4;
    }

    internal static unsafe int AtqCodeA(atq* a)
    {
        return 4;
    }

    internal static unsafe int AtqCodeB(atq* a)
    {
        return 4;
    }

    /// <summary>
    /// Copies one static field into another. Each Copy...To... helper below does one such
    /// assignment and nothing more, so the target holds the source value as it was at the moment of
    /// the call.
    /// </summary>
    internal static void CopyHjaToHiu()
    {
        hiu = hja;
    }

    internal static void CopyHjnToHjh()
    {
        hjh = hjn;
    }

    internal static void CopyHkaToHju()
    {
        hju = hka;
    }

    internal static void CopyHknToHkh()
    {
        hkh = hkn;
    }

    /// <summary>
    /// Runs mnw on the object, then frees its 88-byte block only when bit 0 of flags is set, and
    /// returns the original pointer either way. With flags 0 the block stays with the caller; with
    /// flags 1 the pointer must not be used after the call. The other Destroy helpers below keep
    /// this shape, each with its own routine and size.
    /// </summary>
    internal static unsafe void* DestroyLensFlareRender(Components.LiveSet.Preview.lens_flare_render* a, uint flags)
    {
        mnw(a);
        if ((flags & 1u) != 0)
        {
            delete(a, 88uL);
        }

        return a;
    }

    internal static void CopyHlbToHkv()
    {
        hkv = hlb;
    }

    internal static unsafe void* DestroyLayerImage(Components.LiveSet.Preview.layer.image* a, uint flags)
    {
        mnz(a);
        if ((flags & 1u) != 0)
        {
            delete(a, 264uL);
        }

        return a;
    }

    internal static void CopyHlqToHlk()
    {
        hlk = hlq;
    }

    internal static unsafe void* DestroyLayerImageEx(Components.LiveSet.Preview.layer.image_ex* a, uint flags)
    {
        mof(a);
        if ((flags & 1u) != 0)
        {
            delete(a, 336uL);
        }

        return a;
    }

    internal static void CopyHmeToHly()
    {
        hly = hme;
    }

    /// <summary>
    /// Hands moi a count of components, not pixels: each pixel carries four channels, so a width of
    /// 10 becomes 40 ushort values read and 40 bytes written. A width of 0 passes 0.
    /// </summary>
    internal static unsafe void ConvertBgra16ToBgra8Row(pixel_bgra_u16* p_src, pixel_bgra_u8* p_dst, int width)
    {
        moi((ushort*)p_src, (byte*)p_dst, width * 4);
    }

    /// <summary>
    /// Same shape as the 16-bit converter, but moj reads float components; a width of 10 still
    /// means 40 values.
    /// </summary>
    internal static unsafe void ConvertBgraF32ToBgra8Row(pixel_bgra_f32* p_src, pixel_bgra_u8* p_dst, int width)
    {
        moj((float*)p_src, (byte*)p_dst, width * 4);
    }

    internal static void CopyHmsToHmm()
    {
        hmm = hms;
    }

    /// <summary>
    /// Bit 0 of flags picks between two release paths. With flags 1 (bit 2 clear) mox receives the
    /// pointer. With flags 5 (bit 2 set) the 192-byte block goes to delete. With bit 0 clear
    /// neither runs, whatever bit 2 holds.
    /// </summary>
    internal static unsafe void* DestroyReadWithInfo(read_with_info* a, uint flags)
    {
        mos(a);
        if ((flags & 1u) != 0)
        {
            if ((flags & 4u) == 0)
            {
                mox(a);
            }
            else
            {
                delete(a, 192uL);
            }
        }

        return a;
    }

    /// <summary>
    /// Fills the bitmap from an axb source row by row. When the first 8 bytes of the bitmap are
    /// zero, mon is called first with mml and mmm of the source, 16 and 0, so an empty bitmap is
    /// set up before any row pointer is asked for.
    /// </summary>
    internal static unsafe void ConvertRowsFromAxb(NativeBitmap* a, axb* from)
    {
        if (*(long*)a == 0)
        {
            mon(a, mml(from), mmm(from), 16, 0);
        }

        // The if followed by do-while acts as a plain while loop: a bitmap whose moq reports 0
        // rows converts nothing, and moq is read again after every row.
        int y = 0;
        if (y < moq(a))
        {
            do
            {
                // Width is taken from the bitmap on each row, not from the source. Multiplied by
                // four it gives the component count moj expects, the same convention as
                // ConvertBgraF32ToBgra8Row.
                int width = mop(a);
                pixel_bgra_u8* row = mmo(a, y);
                moj((float*)mog(from, y), (byte*)row, width * 4);
                y++;
            }
            while (y < moq(a));
        }
    }

    /// <summary>
    /// Same flow as ConvertRowsFromAxb, for a btx source. mon is called with moy and moz only when
    /// the first 8 bytes of the bitmap are zero. Then each row index from 0 up to moq(a) is
    /// processed.
    /// </summary>
    internal static unsafe void ConvertRowsFromBtx(NativeBitmap* a, btx* from)
    {
        if (*(long*)a == 0)
        {
            mon(a, moy(from), moz(from), 16, 0);
        }

        int y = 0;
        if (y < moq(a))
        {
            do
            {
                // Unlike the axb path, moh receives mop(a) itself rather than width times four.
                moh(mpa(from, y), mmo(a, y), mop(a));
                y++;
            }
            while (y < moq(a));
        }
    }

    internal static void CopyHobToHnv()
    {
        hnv = hob;
    }

    internal static void CopyHooToHoi()
    {
        hoi = hoo;
    }

    internal static unsafe void* DestroyLayerMapping(Components.LiveSet.Preview.layer.mapping* a, uint flags)
    {
        mpc(a);
        if ((flags & 1u) != 0)
        {
            delete(a, 320uL);
        }

        return a;
    }

    internal static void CopyHpcToHow()
    {
        how = hpc;
    }

    internal static unsafe void* DestroyLayerMappingEx(Components.LiveSet.Preview.layer.mapping_ex* a, uint flags)
    {
        mpe(a);
        if ((flags & 1u) != 0)
        {
            delete(a, 400uL);
        }

        return a;
    }

    internal static void CopyHpqToHpk()
    {
        hpk = hpq;
    }

    internal static void CopyHqeToHpy()
    {
        hpy = hqe;
    }

    /// <summary>
    /// Has no effect on either argument; the body is empty.
    /// </summary>
    internal static unsafe void ResetIteratorBase(_Iterator_base0* a, void* container)
    {
    }

    internal static void CopyHqsToHqm()
    {
        hqm = hqs;
    }

    internal static unsafe void* DestroyPreviewCompiler(Components.LiveSet.Preview.compiler* a, uint flags)
    {
        mpg(a);
        if ((flags & 1u) != 0)
        {
            delete(a, 1264uL);
        }

        return a;
    }

    /// <summary>
    /// Reads the handle value stored in the first 8 bytes of the kd and returns its target as a
    /// PreviewControl. The slot must hold a handle from AllocPreviewControlHandle that has not been
    /// freed. A null target, which is the state right after allocation, comes back as null; a
    /// target of another type makes the cast throw.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe PreviewControl GetPreviewControlFromHandle(kd* a)
    {
        IntPtr intPtr = new IntPtr(*(long*)a);
        GCHandle gCHandle = (GCHandle)intPtr;
        return (PreviewControl)gCHandle.Target;
    }

    /// <summary>
    /// Replaces the target of the existing handle in place; no new handle is created. The handle
    /// value in the kd stays the same, and the new PreviewControl becomes reachable through it.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe kd* SetPreviewControlHandle(kd* a, PreviewControl t)
    {
        IntPtr intPtr = new IntPtr(*(long*)a);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Target = t;
        return a;
    }

    /// <summary>
    /// Frees the handle, then writes 0 into the slot so the kd no longer carries the freed handle
    /// value. Get or Set after this needs a fresh AllocPreviewControlHandle first.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void FreePreviewControlHandle(kd* a)
    {
        IntPtr intPtr = new IntPtr(*(long*)a);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Free();
        *(long*)a = 0L;
    }

    /// <summary>
    /// Allocates a handle whose target starts out null and stores its value in the first 8 bytes of
    /// the kd, overwriting whatever was there. A handle already in the slot is not freed here. Set
    /// must run before Get returns a control.
    /// </summary>
    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static unsafe kd* AllocPreviewControlHandle(kd* a)
    {
        object target = null;
        IntPtr intPtr = (IntPtr)GCHandle.Alloc(target);
        *(long*)a = (long)intPtr;
        return a;
    }

    /// <summary>
    /// Copies the 8-byte pointer held at the start of a into b and returns b.
    /// </summary>
    internal static unsafe cjm* CopyIteratorPointer(SizedBlock24D* a, cjm* b)
    {
        *(long*)b = *(long*)a;
        return b;
    }

    /// <summary>
    /// Moves the stored address by _Off elements of 32 bytes each: an offset of 3 adds 96 bytes,
    /// and an offset of -1 subtracts 32.
    /// </summary>
    internal static unsafe cjm* AdvanceIteratorPointer(cjm* a, long _Off)
    {
        *(long*)a = *(long*)a + _Off * 32;
        return a;
    }

    /// <summary>
    /// Stores the element address as the iterator's value; the container pointer is not read.
    /// </summary>
    internal static unsafe cjm* SetIteratorPointer(cjm* a, Components.LiveSet.Preview.layer.lens_flare_desc* _Parg, _Container_base0* _Pvector)
    {
        *(long*)a = (long)_Parg;
        return a;
    }

    /// <summary>
    /// Reinterprets the address and nothing more. A caller that dereferences the result reads the
    /// first 8 bytes of the oc as a lens_flare_desc pointer. The cast helpers that follow do the
    /// same for their own types.
    /// </summary>
    internal static unsafe Components.LiveSet.Preview.layer.lens_flare_desc** CastToLensFlareDescPointers(oc* a)
    {
        return (Components.LiveSet.Preview.layer.lens_flare_desc**)a;
    }

    internal static unsafe Components.LiveSet.Preview.layer.lens_flare_desc** CastOcToLensFlareDescPointers(oc* a)
    {
        return (Components.LiveSet.Preview.layer.lens_flare_desc**)a;
    }

    internal static unsafe qa* CastOcToQaPointer(oc* a)
    {
        return (qa*)a;
    }

    internal static unsafe qb* CastOcToQbPointer(oc* a)
    {
        return (qb*)a;
    }

    internal static unsafe qa* CastRxToQaPointer(rx* a)
    {
        return (qa*)a;
    }

    internal static unsafe qb* CastRxToQbPointer(rx* a)
    {
        return (qb*)a;
    }

    /// <summary>
    /// Same 32-byte step as AdvanceIteratorPointer, applied to a cja: an _Off of 2 adds 64 bytes.
    /// </summary>
    internal static unsafe cja* AdvanceCjaPointer(cja* a, long _Off)
    {
        *(long*)a = *(long*)a + _Off * 32;
        return a;
    }

    internal static unsafe cja* SetCjaPointer(cja* a, Components.LiveSet.Preview.layer.lens_flare_desc* _Parg, _Container_base0* _Pvector)
    {
        *(long*)a = (long)_Parg;
        return a;
    }

    internal static unsafe qa* CastOcToQaPointerAlt(oc* a)
    {
        return (qa*)a;
    }

    internal static unsafe qa* CastRxToQaPointerAlt(rx* a)
    {
        return (qa*)a;
    }

    internal static unsafe void NoOpCjaAdvance(cja* a, long _Off)
    {
    }

    internal static unsafe qa* ReturnQaValue(qa* _Val)
    {
        return _Val;
    }

    internal static unsafe Components.LiveSet.Preview.layer.lens_flare_desc* ReturnLensFlareDescPointer(Components.LiveSet.Preview.layer.lens_flare_desc* _Ptr)
    {
        return _Ptr;
    }

    internal static unsafe void NoOpQbDeallocate(qb* allocator, Components.LiveSet.Preview.layer.lens_flare_desc* _Ptr)
    {
    }

    internal static unsafe _Trivially_copyable_ptr_iterator_tag* ReturnIteratorTag(_Trivially_copyable_ptr_iterator_tag* a, Components.LiveSet.Preview.layer.lens_flare_desc** first, Components.LiveSet.Preview.layer.lens_flare_desc** last)
    {
        return a;
    }

    /// <summary>
    /// Delegates to Math.Abs, so NaN stays NaN and -3.5 becomes 3.5.
    /// </summary>
    internal static double AbsoluteValue(double _Xx)
    {
        return Math.Abs(_Xx);
    }

    internal static void CopyHteToHsy()
    {
        hsy = hte;
    }

    internal static unsafe void* DestroyArrayAll(array_all* a, uint flags)
    {
        mmu(a);
        if ((flags & 1u) != 0)
        {
            delete(a, 16uL);
        }

        return a;
    }

    internal static unsafe void* DestroyPreviewDevice(Components.LiveSet.Preview.device* a, uint flags)
    {
        mpw(a);
        if ((flags & 1u) != 0)
        {
            delete(a, 7336uL);
        }

        return a;
    }

    internal static unsafe void* DestroyBarSmoother(Components.LiveSet.Preview.CLR.t_bar_smoother* a, uint flags)
    {
        mhd(a);
        if ((flags & 1u) != 0)
        {
            delete(a, 48uL);
        }

        return a;
    }

    internal static unsafe void NoOpOcRelease(oc* a)
    {
    }

    internal static unsafe void NoOpRangeRelease(SizedBlock24D* a, Components.LiveSet.Preview.layer.lens_flare_desc* _First, Components.LiveSet.Preview.layer.lens_flare_desc* _Last)
    {
    }

    /// <summary>
    /// Returns _Right only when its value is strictly greater, so ties return _Left. With 5 and 5
    /// the left pointer comes back; with 5 and 7, the right one.
    /// </summary>
    internal static unsafe int* MaxIntPointer2(int* _Left, int* _Right)
    {
        int* _Result;
        int* result = ((*_Left < *_Right) ? _Right : _Left);
        _Result = result;
        return _Result;
    }

    /// <summary>
    /// Returns _Right only when its value is strictly smaller, so ties keep _Left. With 4 and 4 the
    /// left pointer is returned; with 4 and 2, the right one.
    /// </summary>
    internal static unsafe int* MinIntPointer2(int* _Left, int* _Right)
    {
        int* _Result;
        int* result = ((*_Right >= *_Left) ? _Left : _Right);
        _Result = result;
        return _Result;
    }

    internal static unsafe void NoOpRangeDestroy(Components.LiveSet.Preview.layer.lens_flare_desc* _First, Components.LiveSet.Preview.layer.lens_flare_desc* _Last, qb* _Al)
    {
    }

    internal static unsafe void NoOpRangeMove(SizedBlock24D* a, Components.LiveSet.Preview.layer.lens_flare_desc* _ClearBegin, Components.LiveSet.Preview.layer.lens_flare_desc* _ClearEnd)
    {
    }

    /// <summary>
    /// Forwards to MoveLensFlareDescs, reinterpreting the SizedBlock24D as the qb argument.
    /// MoveLensFlareRangeTagged does the same and does not read its tag.
    /// </summary>
    internal static unsafe void MoveLensFlareRange(SizedBlock24D* a, Components.LiveSet.Preview.layer.lens_flare_desc* _First, Components.LiveSet.Preview.layer.lens_flare_desc* _Last, Components.LiveSet.Preview.layer.lens_flare_desc* _Dest)
    {
        MoveLensFlareDescs(_First, _Last, _Dest, (qb*)a);
    }

    /// <summary>
    /// 576460752303423487 is 2^59 - 1, the largest count whose size at 32 bytes per element still
    /// fits in 64 bits; 2^59 elements would need 2^64 bytes. The argument is not read, and
    /// GetLensFlareMaxCount returns the same value.
    /// </summary>
    internal static unsafe ulong GetLensFlareMaxSize(SizedBlock24D* a)
    {
        return 576460752303423487uL;
    }

    internal static unsafe Components.LiveSet.Preview.layer.lens_flare_desc* AllocateLensFlareDescs(qb* a, ulong _Count)
    {
        // Computed before the range check, so it may have wrapped. It is used only on the branches
        // where the count is within range.
        ulong num = _Count * 32;
        void* block;
        if (_Count > 576460752303423487uL)
        {
            block = ikg(ulong.MaxValue);
        }
        else if (num >= 4096)
        {
            block = ikg(num);
        }
        else if (num != 0)
        {
            block = @new(num);
        }
        else
        {
            block = null;
        }

        return (Components.LiveSet.Preview.layer.lens_flare_desc*)block;
    }

    internal static unsafe ulong GetLensFlareMaxCount(qb* allocator)
    {
        return 576460752303423487uL;
    }

    internal static unsafe qb* CastOcToQbPointer2(oc* a)
    {
        return (qb*)a;
    }

    internal static unsafe void MoveLensFlareRangeTagged(SizedBlock24D* a, Components.LiveSet.Preview.layer.lens_flare_desc* _First, Components.LiveSet.Preview.layer.lens_flare_desc* _Last, Components.LiveSet.Preview.layer.lens_flare_desc* _Dest, hk tag)
    {
        MoveLensFlareDescs(_First, _Last, _Dest, (qb*)a);
    }

    internal static unsafe qb* CastRxToQbPointerAlt(rx* a)
    {
        return (qb*)a;
    }

    internal static unsafe void NoOpLensFlareMoveTagged(Components.LiveSet.Preview.layer.lens_flare_desc* _First, Components.LiveSet.Preview.layer.lens_flare_desc* _Last, qb* _Al, hk tag)
    {
    }

    /// <summary>
    /// Gives the byte size for _Count elements of 32 bytes, or ulong.MaxValue when the count is
    /// above 2^59 - 1 and the product would have wrapped. A count of 10 gives 320; a count of 2^59
    /// gives ulong.MaxValue.
    /// </summary>
    internal static ulong ClampAllocationSize(ulong _Count)
    {
        ulong num = _Count * 32;
        return (_Count <= 576460752303423487L) ? num : ulong.MaxValue;
    }

    /// <summary>
    /// Builds default tag values for mfo and returns whatever mfo returns.
    /// </summary>
    internal static unsafe Components.LiveSet.Preview.layer.lens_flare_desc* MoveLensFlareDescs(Components.LiveSet.Preview.layer.lens_flare_desc* _First, Components.LiveSet.Preview.layer.lens_flare_desc* _Last, Components.LiveSet.Preview.layer.lens_flare_desc* _Dest, qb* _Al)
    {
        _Unused_parameter unused = default(_Unused_parameter);
        _General_ptr_iterator_tag tag = default(_General_ptr_iterator_tag);
        return mfo(_First, _Last, _Dest, _Al, tag, unused);
    }

    /// <summary>
    /// Reads the element addresses stored at both arguments and divides their byte distance by 32
    /// with a shift: addresses 96 bytes apart give 3. If _Last holds the lower address, the shift
    /// of the negative long yields a negative count.
    /// </summary>
    internal static unsafe long CountLensFlareDescs(Components.LiveSet.Preview.layer.lens_flare_desc** _First, Components.LiveSet.Preview.layer.lens_flare_desc** _Last)
    {
        return (long)((byte*)(*(long*)_Last) - (byte*)(*(long*)_First)) >> 5;
    }

    internal static unsafe void NoOpAbqRelease(abq* unused)
    {
    }

    internal static unsafe Components.LiveSet.Preview.layer.lens_flare_desc* ReturnLensFlareDesc(Components.LiveSet.Preview.layer.lens_flare_desc* _Ptr)
    {
        return _Ptr;
    }

    /// <summary>
    /// Same computation as CountLensFlareDescs; the tag is not read.
    /// </summary>
    internal static unsafe long CountLensFlareDescsTagged(Components.LiveSet.Preview.layer.lens_flare_desc** _First, Components.LiveSet.Preview.layer.lens_flare_desc** _Last, random_access_iterator_tag tag)
    {
        return (long)((byte*)(*(long*)_Last) - (byte*)(*(long*)_First)) >> 5;
    }

    /// <summary>
    /// Returns _Src as given; offset has no effect on the result.
    /// </summary>
    internal static unsafe Components.LiveSet.Preview.layer.lens_flare_desc* ReturnLensFlareDescOffset(Components.LiveSet.Preview.layer.lens_flare_desc* _Src, long offset)
    {
        return _Src;
    }

    /// <summary>
    /// Writes the raw address into the slot the first argument points to.
    /// </summary>
    internal static unsafe void SetLensFlareDescIterator(Components.LiveSet.Preview.layer.lens_flare_desc** _It, Components.LiveSet.Preview.layer.lens_flare_desc* _UIt)
    {
        *(long*)_It = (long)_UIt;
    }

    internal static unsafe Components.LiveSet.Preview.layer.lens_flare_desc* ReturnLensFlareDescArg(Components.LiveSet.Preview.layer.lens_flare_desc* _Arg)
    {
        return _Arg;
    }

    internal static unsafe Components.LiveSet.Preview.layer.lens_flare_desc* ReturnLensFlareDescCopy(Components.LiveSet.Preview.layer.lens_flare_desc* _Arg)
    {
        return _Arg;
    }

    internal static void CopyHvtToHvn()
    {
        hvn = hvt;
    }

    /// <summary>
    /// Converts float components to ushort through mqo; a width of 10 gives 40 components.
    /// </summary>
    internal static unsafe void ConvertBgraF32ToBgra16Row(pixel_bgra_f32* p_src, pixel_bgra_u16* p_dst, int width)
    {
        mqo((float*)p_src, (ushort*)p_dst, width * 4);
    }

    internal static void CopyHwgToHwa()
    {
        hwa = hwg;
    }

    internal static unsafe void* DestroyPsdReader(psd_reader* a, uint flags)
    {
        mqq(a);
        if ((flags & 1u) != 0)
        {
            delete(a, 104uL);
        }

        return a;
    }

    internal static unsafe void ReleaseBtw(btw* a)
    {
        mgl(a);
    }

    /// <summary>
    /// stride is multiplied by 8 before it reaches mgm, so 4 arrives as 32. The product is int
    /// arithmetic and overflows for strides above 268435455. The bool result is marshalled as a
    /// one-byte value.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool InitializeBtwBuffer(btw* a, int xres, int yres, int align, int stride)
    {
        return mgm(a, xres, yres, align, (int)(stride * 8));
    }

    internal static void CopyHxeToHwy()
    {
        hwy = hxe;
    }

    internal static void CopyHxrToHxl()
    {
        hxl = hxr;
    }

    internal static unsafe void* DestroyMappingShadow(Components.LiveSet.Preview.layer.mapping_shadow* a, uint flags)
    {
        mqx(a);
        if ((flags & 1u) != 0)
        {
            delete(a, 656uL);
        }

        return a;
    }

    internal static void CopyHygToHya()
    {
        hya = hyg;
    }

    /// <summary>
    /// Runs mqy, then frees 48 bytes when bit 0 of flags is set. ReleaseThreadDbf runs only the mqy
    /// step and never frees.
    /// </summary>
    internal static unsafe void* DestroyThreadDbf(dbf* a, uint flags)
    {
        mqy(a);
        if ((flags & 1u) != 0)
        {
            delete(a, 48uL);
        }

        return a;
    }

    internal static unsafe void ReleaseThreadDbf(dbf* a)
    {
        mqy(a);
    }

    internal static void CopyHzgToHza()
    {
        hza = hzg;
    }

    /// <summary>
    /// Widens count to ulong and forwards it, with the same pointer, element size and destructor,
    /// to the ulong overload. count is expected to be non-negative, since a negative int converts
    /// to a value near 2^64.
    /// </summary>
    [SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal static unsafe void __ehvec_dtor(void* ptr, ulong size, int count, delegate*<void*, void> destructor)
    {
        __ehvec_dtor(ptr, size, (ulong)count, destructor);
    }

    /// <summary>
    /// Always throws. The message describes a second failure, and both exceptions are kept:
    /// innerException as the first and nestedException, possibly null, as the second.
    /// </summary>
    internal static void ThrowNestedModuleLoadException(Exception innerException, Exception nestedException)
    {
        throw new ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
    }

    /// <summary>
    /// Never returns normally. Both ThrowModuleLoadException helpers throw a ModuleLoadException
    /// with the given message, and the second also carries innerException.
    /// </summary>
    internal static void ThrowModuleLoadException(string errorMessage)
    {
        throw new ModuleLoadException(errorMessage);
    }

    internal static void ThrowModuleLoadExceptionWithInner(string errorMessage, Exception innerException)
    {
        throw new ModuleLoadException(errorMessage, innerException);
    }

    /// <summary>
    /// Adds the handler to the shared uninitializer. ReportUnloadRegistrationFailure uses it to
    /// attach OnModuleUnloading.
    /// </summary>
    internal static void RegisterModuleUninitializer(EventHandler handler)
    {
        ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
    }

    /// <summary>
    /// True only when __scrt_native_dllmain_reason is greater than 1; 0 and 1 give false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool __scrt_is_safe_for_managed_code()
    {
        return __scrt_native_dllmain_reason > 1u;
    }

    /// <summary>
    /// Does not read cookie. It keeps a boxed int.MaxValue alive up to this point and returns 0.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe int KeepAliveCookie(void* cookie)
    {
        GC.KeepAlive((object)int.MaxValue);
        return 0;
    }

    /// <summary>
    /// True in two cases: mib() holds and hzy is false, or mic() holds, iae is false and the native
    /// startup state is uninitialized. NativeExitCleanup clears hzy and iae, so after it runs the
    /// result depends only on mib, mic and the startup state.
    /// </summary>
    [SecuritySafeCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ShouldRunNativeShutdown()
    {
        return (mib() && !hzy) || (mic() && !iae && __scrt_current_native_startup_state == __scrt_native_startup_state.uninitialized);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool GetNativeStartupFlag()
    {
        return hzw;
    }

    /// <summary>
    /// Each reset helper below clears one piece of unload state. Clearing RetryCount makes
    /// OnModuleUnloading skip its body. Clearing PendingFlags lets the next OnModuleUnloading call
    /// claim the work again.
    /// </summary>
    internal static void ResetIaa()
    {
        RetryCount = 0;
    }

    internal static void ResetHzr()
    {
        PendingFlags = 0;
    }

    internal static void ClearIac()
    {
        IsInitialized = false;
    }

    /// <summary>
    /// Each of the four progress resets puts one progress field back to Progress.NotStarted.
    /// </summary>
    internal static void ResetIadProgress()
    {
        TertiaryProgress = Progress.NotStarted;
    }

    internal static void ResetHztProgress()
    {
        PrimaryProgress = Progress.NotStarted;
    }

    internal static void ResetIafProgress()
    {
        QuaternaryProgress = Progress.NotStarted;
    }

    internal static void ResetHzvProgress()
    {
        SecondaryProgress = Progress.NotStarted;
    }

    /// <summary>
    /// Passes the message to mjd on the LanguageSupport viewed as a dgn, then calls mif.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe void ReportDefaultAppDomainLoadFailure(LanguageSupport* a)
    {
        mjd((dgn*)a, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        mif();
    }

    /// <summary>
    /// Passes its message to mjd, then attaches OnModuleUnloading as an uninitializer handler
    /// through RegisterModuleUninitializer.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void ReportUnloadRegistrationFailure(LanguageSupport* a)
    {
        mjd((dgn*)a, "The C++ module failed to load during registration for the unload events.\n");
        RegisterModuleUninitializer(OnModuleUnloading);
    }

    /// <summary>
    /// Both unload paths call this between decrementing hzz and the conditional miw.
    /// </summary>
    [SecurityCritical]
    internal static void RunAppExitCallback()
    {
        _app_exit_callback();
    }

    /// <summary>
    /// Runs _exit_callback and clears hzy. Only when iab is set does it call the C runtime's
    /// _cexit, mark the native startup state uninitialized and clear iab, so a second call with iab
    /// already false skips that block. iae is cleared on every call, and the cookie is not read.
    /// </summary>
    [SecurityCritical]
    internal static unsafe int NativeExitCleanup(void* cookie)
    {
        _exit_callback();
        hzy = false;
        if (iab)
        {
            _cexit();
            __scrt_current_native_startup_state = __scrt_native_startup_state.uninitialized;
            iab = false;
        }

        iae = false;
        return 0;
    }

    /// <summary>
    /// Runs the shutdown step only while RetryCount is nonzero, and at most once until PendingFlags
    /// is reset.
    /// </summary>
    [PrePrepareMethod]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [SecurityCritical]
    internal static void OnModuleUnloading(object sender, EventArgs e)
    {
        // Interlocked.Exchange sets PendingFlags to 1 and returns the old value, so among
        // concurrent callers only the one that saw 0 continues.
        if (RetryCount != 0 && Interlocked.Exchange(ref PendingFlags, 1) == 0)
        {
            // hzz is a shared counter. Going from 2 to 1 runs only the exit callback; going from 1
            // to 0 also calls miw.
            bool isLast = Interlocked.Decrement(ref hzz) == 0;
            RunAppExitCallback();
            if (isLast)
            {
                miw();
            }
        }
    }

    /// <summary>
    /// Performs the same decrement, callback and conditional miw as OnModuleUnloading, without the
    /// RetryCount or PendingFlags checks. If that cleanup throws, the failure is rethrown as a
    /// nested module-load exception pairing innerException with the new exception; the general
    /// catch passes null instead. If cleanup succeeds, the method returns without throwing.
    /// </summary>
    [DebuggerStepThrough]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [SecurityCritical]
    internal static unsafe void ExitAndReportFailure(LanguageSupport* a, Exception innerException)
    {
        try
        {
            bool isLast = Interlocked.Decrement(ref hzz) == 0;
            RunAppExitCallback();
            if (isLast)
            {
                miw();
            }
        }
        catch (Exception ex)
        {
            ThrowNestedModuleLoadException(innerException, ex);
        }
        catch
        {
            ThrowNestedModuleLoadException(innerException, null);
        }
    }

    /// <summary>
    /// Calls mjf on the LanguageSupport viewed as a dgn and returns the same pointer so calls can
    /// be chained.
    /// </summary>
    [SecurityCritical]
    internal static unsafe LanguageSupport* PinLanguageSupport(LanguageSupport* a)
    {
        mjf((dgn*)a);
        return a;
    }

    /// <summary>
    /// Calls mje on the same dgn view of the LanguageSupport.
    /// </summary>
    [SecurityCritical]
    internal static unsafe void ReleaseLanguageSupport(LanguageSupport* a)
    {
        mje((dgn*)a);
    }
}
