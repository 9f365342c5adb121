/*
 * Small static helpers that work on raw pointers and plain integers. Some pass pointer or integer
 * arguments back unchanged, and one forwards a pair of pointers to another routine with their
 * order swapped. Others read or overwrite the 64-bit address held in an iterator slot and turn two
 * such addresses into an element count. A large family scales the unsigned value returned by a
 * per-type routine by a fixed factor of 1, 2, 3, 4, 6, 8, 12 or 16. Another family rounds an
 * integer up to a count of fours, and many methods return the constant 1 for a given pointer type.
 * None of the shown methods reads or writes a field, so they can be called in any order.
 */
using FrameWork;
using FrameWork.OpenGL;

partial class Module1
{
	/// <summary>
	/// Passes the two pointers to jla in reversed order, from first and to second, so callers name
	/// them differently from how jla receives them. Swapping the arguments here would exchange the
	/// roles of the two buffers in the call.
	/// </summary>
	internal static unsafe void ForwardCopyPointers1(aqr* to, aqp* from)
	{
		jla(from, to);
	}

	/// <summary>
	/// Hands back the same address, with no offset or null check, so a null argument comes back as
	/// null.
	/// </summary>
	internal static unsafe ulong* PointerPassThrough2(ulong* _Ptr)
	{
		return _Ptr;
	}

	/// <summary>
	/// Reads the 64-bit address stored in each iterator slot and subtracts first from last.
	/// Subtraction binds tighter than the shift in C#, so the difference is shifted right by 3,
	/// which divides by 8, the size of one ulong. For example, first holding 0x1000 and last
	/// holding 0x1028 gives 40 bytes, so 5 elements. Both slots must be readable. If last lies
	/// before first, the arithmetic shift floors the negative difference, so -12 gives -2.
	/// </summary>
	internal static unsafe long CountIteratorElements3(ulong** _First, ulong** _Last, std.random_access_iterator_tag category)
	{
		return *(long*)_Last - *(long*)_First >> 3;
	}

	internal static unsafe ulong* PointerOffsetPassThrough4(ulong* _Src, long count)
	{
		return _Src;
	}

	internal static unsafe std._Really_trivial_ptr_iterator_tag* IteratorTagPassThrough5(std._Really_trivial_ptr_iterator_tag* tag, ulong** first, ulong** last)
	{
		return tag;
	}

	/// <summary>
	/// Overwrites the 8 bytes at _It with the address _UIt, reinterpreted as a signed 64-bit
	/// integer. _It must point to writable storage of at least that size. A later
	/// CountIteratorElements3 that reads this slot measures from the new address.
	/// </summary>
	internal static unsafe void SetIteratorPosition6(ulong** _It, ulong* _UIt)
	{
		*(long*)_It = (long)_UIt;
	}

	/// <summary>
	/// First of a repeating group of three: one pass-through followed by two methods that round up
	/// to a count of fours. The same triple recurs as IntPassThrough10 to CeilQuarterCount12 and
	/// again from IntPassThrough111 through CeilQuarterCount140.
	/// </summary>
	internal static int IntPassThrough7(int z)
	{
		return z;
	}

	/// <summary>
	/// Adding 3 before the truncating division rounds a non-negative y up to the next whole
	/// quarter. 0 gives 0, 1 gives 1, 4 gives 1 and 5 gives 2. C# integer division truncates toward
	/// zero, so negative inputs from -1 to -6 give 0 and -7 gives -1. For y above int.MaxValue - 3
	/// the addition overflows: it wraps to a negative quotient under unchecked arithmetic, or
	/// throws OverflowException in a checked context.
	/// </summary>
	internal static int CeilQuarterCount8(int y)
	{
		return (y + 3) / 4;
	}

	/// <summary>
	/// Gives the same value as CeilQuarterCount8 for every input. For example, 9 becomes 12 / 4 =
	/// 3.
	/// </summary>
	internal static int CeilQuarterCount9(int x)
	{
		return (x + 3) / 4;
	}

	/// <summary>
	/// Returns z as given; it starts the second triple in the repeating pattern.
	/// </summary>
	internal static int IntPassThrough10(int z)
	{
		return z;
	}

	/// <summary>
	/// An exact multiple of four is not rounded further: 8 becomes 11 / 4 = 2, while 9 would become
	/// 3.
	/// </summary>
	internal static int CeilQuarterCount11(int y)
	{
		return (y + 3) / 4;
	}

	/// <summary>
	/// A zero count stays zero, since 3 / 4 truncates to 0, so an empty input yields no quarters.
	/// </summary>
	internal static int CeilQuarterCount12(int x)
	{
		return (x + 3) / 4;
	}

	/// <summary>
	/// Returns 1 for any source, null included, because the pointer is never dereferenced.
	/// ConstantOneKind14 takes the same pointer type and returns the same value.
	/// </summary>
	internal static unsafe int ConstantOneKind13(Block64Slot12* source)
	{
		return 1;
	}

	internal static unsafe int ConstantOneKind14(Block64Slot12* source)
	{
		return 1;
	}

	/// <summary>
	/// Same constant result as the pair above, here for Block64Slot17. Every ConstantOneKind method
	/// in this class returns 1 whatever its argument.
	/// </summary>
	internal static unsafe int ConstantOneKind15(Block64Slot17* source)
	{
		return 1;
	}

	internal static unsafe int ConstantOneKind16(Block64Slot17* source)
	{
		return 1;
	}

	/// <summary>
	/// Constant 1 for Block64Slot50, independent of the pointed-to contents.
	/// </summary>
	internal static unsafe int ConstantOneKind17(Block64Slot50* source)
	{
		return 1;
	}

	internal static unsafe int ConstantOneKind18(Block64Slot50* source)
	{
		return 1;
	}

	/// <summary>
	/// Constant 1 for aog pointers, matching ConstantOneKind20.
	/// </summary>
	internal static unsafe int ConstantOneKind19(aog* source)
	{
		return 1;
	}

	internal static unsafe int ConstantOneKind20(aog* source)
	{
		return 1;
	}

	/// <summary>
	/// Returns the same pointer it was given, with no copy of the pointed-to data.
	/// </summary>
	internal static unsafe std.aom* PointerPassThrough21(std.aom* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Has no effect: calling it with any pointer, including null, leaves memory unchanged.
	/// </summary>
	internal static unsafe void EmptyProcedure22(std.awr* source)
	{
	}

	/// <summary>
	/// Returns the value of kts unscaled, the factor-1 case of the size family. The other members
	/// multiply their routine's result by 2, 3, 4, 6, 8, 12 or 16.
	/// </summary>
	internal static unsafe ulong DirectSizeQuery23(Block40Slot05* source)
	{
		return kts(source);
	}

	/// <summary>
	/// Unscaled, like DirectSizeQuery23, so the result is exactly what ktx returns.
	/// </summary>
	internal static unsafe ulong DirectSizeQuery24(Block40Slot03* source)
	{
		return ktx(source);
	}

	/// <summary>
	/// Doubles the value from kuc, so 7 becomes 14. The product is a ulong: inputs above
	/// ulong.MaxValue / 2 wrap modulo 2^64 in an unchecked context, or throw OverflowException in a
	/// checked one.
	/// </summary>
	internal static unsafe ulong ScaledSize2Query25(Block40Slot04* source)
	{
		return kuc(source) * 2;
	}

	internal static unsafe ulong ScaledSize2Query26(Block40Slot01* source)
	{
		return kuh(source) * 2;
	}

	/// <summary>
	/// Multiplies the value from kum by 4, so 10 becomes 40. Inputs above ulong.MaxValue / 4
	/// overflow in the way described for ScaledSize2Query25.
	/// </summary>
	internal static unsafe ulong ScaledSize4Query27(Block40Slot02* source)
	{
		return kum(source) * 4;
	}

	/// <summary>
	/// Factor 1: returns kuo's value directly.
	/// </summary>
	internal static unsafe ulong DirectSizeQuery28(Block40Slot35* source)
	{
		return kuo(source);
	}

	internal static unsafe ulong DirectSizeQuery29(Block40Slot33* source)
	{
		return kut(source);
	}

	internal static unsafe ulong ScaledSize2Query30(Block40Slot34* source)
	{
		return kuy(source) * 2;
	}

	internal static unsafe ulong ScaledSize2Query31(Block40Slot31* source)
	{
		return kvd(source) * 2;
	}

	/// <summary>
	/// Factor 4 on kvi's value; a zero result from kvi stays zero after scaling.
	/// </summary>
	internal static unsafe ulong ScaledSize4Query32(Block40Slot32* source)
	{
		return kvi(source) * 4;
	}

	internal static unsafe ulong DirectSizeQuery33(Block40Slot30* source)
	{
		return kvn(source);
	}

	internal static unsafe ulong DirectSizeQuery34(Block40Slot28* source)
	{
		return kvs(source);
	}

	internal static unsafe ulong ScaledSize2Query35(Block40Slot29* source)
	{
		return kvx(source) * 2;
	}

	internal static unsafe ulong ScaledSize2Query36(Block40Slot26* source)
	{
		return kwc(source) * 2;
	}

	/// <summary>
	/// Factor 4 on kwh's value, so 3 becomes 12.
	/// </summary>
	internal static unsafe ulong ScaledSize4Query37(Block40Slot27* source)
	{
		return kwh(source) * 4;
	}

	internal static unsafe ulong ScaledSize2Query38(Block40Slot40* source)
	{
		return kwj(source) * 2;
	}

	internal static unsafe ulong ScaledSize2Query39(Block40Slot38* source)
	{
		return kwo(source) * 2;
	}

	internal static unsafe ulong ScaledSize4Query40(Block40Slot39* source)
	{
		return kwt(source) * 4;
	}

	internal static unsafe ulong ScaledSize4Query41(Block40Slot36* source)
	{
		return kwy(source) * 4;
	}

	/// <summary>
	/// Multiplies kxd's value by 8, so 6 becomes 48. Overflow starts above ulong.MaxValue / 8.
	/// </summary>
	internal static unsafe ulong ScaledSize8Query42(Block40Slot37* source)
	{
		return kxd(source) * 8;
	}

	internal static unsafe ulong ScaledSize4Query43(auj* source)
	{
		return kxi(source) * 4;
	}

	internal static unsafe ulong ScaledSize4Query44(Block40Slot70* source)
	{
		return kxn(source) * 4;
	}

	internal static unsafe ulong ScaledSize8Query45(Block40Slot73* source)
	{
		return kxp(source) * 8;
	}

	internal static unsafe ulong ScaledSize8Query46(Block40Slot68* source)
	{
		return kxu(source) * 8;
	}

	/// <summary>
	/// Multiplies kxz's value by 16, the largest factor in the family, so 5 becomes 80. Inputs
	/// above ulong.MaxValue / 16 wrap or throw depending on the checked context.
	/// </summary>
	internal static unsafe ulong ScaledSize16Query47(aum* source)
	{
		return kxz(source) * 16;
	}

	internal static unsafe ulong ScaledSize16Query48(Block40Slot69* source)
	{
		return kye(source) * 16;
	}

	internal static unsafe ulong ScaledSize8Query49(Block40Slot66* source)
	{
		return kyj(source) * 8;
	}

	internal static unsafe ulong ScaledSize16Query50(Block40Slot67* source)
	{
		return kyo(source) * 16;
	}

	internal static unsafe ulong ScaledSize4Query51(Block40Slot21* source)
	{
		return kyq(source) * 4;
	}

	internal static unsafe ulong ScaledSize4Query52(Block40Slot18* source)
	{
		return kyv(source) * 4;
	}

	internal static unsafe ulong ScaledSize8Query53(Block40Slot19* source)
	{
		return kza(source) * 8;
	}

	internal static unsafe ulong ScaledSize8Query54(Block40Slot16* source)
	{
		return kzf(source) * 8;
	}

	internal static unsafe ulong ScaledSize16Query55(Block40Slot20* source)
	{
		return kzk(source) * 16;
	}

	internal static unsafe ulong ScaledSize16Query56(Block40Slot17* source)
	{
		return kzp(source) * 16;
	}

	internal static unsafe ulong ScaledSize8Query57(Block40Slot14* source)
	{
		return kzu(source) * 8;
	}

	internal static unsafe ulong ScaledSize16Query58(Block40Slot15* source)
	{
		return kzz(source) * 16;
	}

	/// <summary>
	/// Factor 3, one of the non-power-of-two scales, so 5 becomes 15. Because 3 is not a power of
	/// two, the product cannot be rewritten as a shift if this is changed.
	/// </summary>
	internal static unsafe ulong ScaledSize3Query59(Block40Slot65* source)
	{
		return lae(source) * 3;
	}

	internal static unsafe ulong ScaledSize3Query60(Block40Slot60* source)
	{
		return laj(source) * 3;
	}

	/// <summary>
	/// Factor 6 on lao's value, so 4 becomes 24.
	/// </summary>
	internal static unsafe ulong ScaledSize6Query61(Block40Slot63* source)
	{
		return lao(source) * 6;
	}

	internal static unsafe ulong ScaledSize6Query62(Block40Slot58* source)
	{
		return lat(source) * 6;
	}

	/// <summary>
	/// Factor 12 on lay's value, so 4 becomes 48. Overflow begins above ulong.MaxValue / 12.
	/// </summary>
	internal static unsafe ulong ScaledSize12Query63(Block40Slot64* source)
	{
		return lay(source) * 12;
	}

	internal static unsafe ulong ScaledSize12Query64(Block40Slot59* source)
	{
		return lbd(source) * 12;
	}

	internal static unsafe ulong ScaledSize6Query65(Block40Slot56* source)
	{
		return lbi(source) * 6;
	}

	internal static unsafe ulong ScaledSize12Query66(Block40Slot57* source)
	{
		return lbn(source) * 12;
	}

	/// <summary>
	/// Factor 3 on lbs's value, the same scale as ScaledSize3Query59 but for Block40Slot13.
	/// </summary>
	internal static unsafe ulong ScaledSize3Query67(Block40Slot13* source)
	{
		return lbs(source) * 3;
	}

	internal static unsafe ulong ScaledSize3Query68(Block40Slot10* source)
	{
		return lbx(source) * 3;
	}

	internal static unsafe ulong ScaledSize6Query69(Block40Slot11* source)
	{
		return lcc(source) * 6;
	}

	internal static unsafe ulong ScaledSize6Query70(Block40Slot08* source)
	{
		return lch(source) * 6;
	}

	/// <summary>
	/// Factor 12 on lcm's value, so 2 becomes 24.
	/// </summary>
	internal static unsafe ulong ScaledSize12Query71(Block40Slot12* source)
	{
		return lcm(source) * 12;
	}

	internal static unsafe ulong ScaledSize12Query72(Block40Slot09* source)
	{
		return lcr(source) * 12;
	}

	internal static unsafe ulong ScaledSize6Query73(Block40Slot06* source)
	{
		return lcw(source) * 6;
	}

	internal static unsafe ulong ScaledSize12Query74(Block40Slot07* source)
	{
		return ldb(source) * 12;
	}

	/// <summary>
	/// Doubles ldg's value, so 9 becomes 18.
	/// </summary>
	internal static unsafe ulong ScaledSize2Query75(Block40Slot55* source)
	{
		return ldg(source) * 2;
	}

	internal static unsafe ulong ScaledSize2Query76(Block40Slot52* source)
	{
		return ldl(source) * 2;
	}

	internal static unsafe ulong ScaledSize4Query77(Block40Slot53* source)
	{
		return ldq(source) * 4;
	}

	internal static unsafe ulong ScaledSize4Query78(Block40Slot51* source)
	{
		return ldv(source) * 4;
	}

	internal static unsafe ulong ScaledSize8Query79(Block40Slot54* source)
	{
		return lea(source) * 8;
	}

	internal static unsafe ulong ScaledSize4Query80(Block40Slot49* source)
	{
		return lef(source) * 4;
	}

	internal static unsafe ulong ScaledSize8Query81(Block40Slot50* source)
	{
		return lek(source) * 8;
	}

	/// <summary>
	/// Factor 1: lep's value is returned without scaling.
	/// </summary>
	internal static unsafe ulong DirectSizeQuery82(Block40Slot48* source)
	{
		return lep(source);
	}

	internal static unsafe ulong DirectSizeQuery83(Block40Slot45* source)
	{
		return lev(source);
	}

	internal static unsafe ulong ScaledSize2Query84(Block40Slot46* source)
	{
		return lfa(source) * 2;
	}

	internal static unsafe ulong ScaledSize2Query85(Block40Slot43* source)
	{
		return lff(source) * 2;
	}

	internal static unsafe ulong ScaledSize4Query86(Block40Slot47* source)
	{
		return lfk(source) * 4;
	}

	internal static unsafe ulong ScaledSize4Query87(Block40Slot44* source)
	{
		return lfp(source) * 4;
	}

	internal static unsafe ulong ScaledSize2Query88(Block40Slot41* source)
	{
		return lfu(source) * 2;
	}

	internal static unsafe ulong ScaledSize4Query89(Block40Slot42* source)
	{
		return lfz(source) * 4;
	}

	/// <summary>
	/// Factor 4 on lhv's value, so 7 becomes 28.
	/// </summary>
	internal static unsafe ulong ScaledSize4Query90(Block40Slot71* source)
	{
		return lhv(source) * 4;
	}

	internal static unsafe ulong ScaledSize2Query91(Block40Slot72* source)
	{
		return lhx(source) * 2;
	}

	internal static unsafe ulong ScaledSize2Query92(Block40Slot62* source)
	{
		return lhz(source) * 2;
	}

	internal static unsafe ulong ScaledSize2Query93(Block40Slot61* source)
	{
		return lib(source) * 2;
	}

	/// <summary>
	/// Factor 8 on lid's value for aqq pointers, so 3 becomes 24.
	/// </summary>
	internal static unsafe ulong ScaledSize8Query94(aqq* source)
	{
		return lid(source) * 8;
	}

	internal static unsafe ulong ScaledSize8Query95(awh* source)
	{
		return lif(source) * 8;
	}

	internal static unsafe ulong ScaledSize16Query96(awi* source)
	{
		return lih(source) * 16;
	}

	/// <summary>
	/// Factor 16 on lij's value for aqr, the same pointer type that ForwardCopyPointers1 passes on
	/// as its to argument.
	/// </summary>
	internal static unsafe ulong ScaledSize16Query97(aqr* source)
	{
		return lij(source) * 16;
	}

	internal static unsafe ulong ScaledSize16Query98(awj* source)
	{
		return lil(source) * 16;
	}

	internal static unsafe ulong ScaledSize8Query99(awk* source)
	{
		return lin(source) * 8;
	}

	internal static unsafe ulong ScaledSize16Query100(awl* source)
	{
		return lip(source) * 16;
	}

	internal static unsafe ulong ScaledSize8Query101(awm* source)
	{
		return lir(source) * 8;
	}

	/// <summary>
	/// Factor 16 on lit's value. This and the next three methods all scale by 16 for Block40Slot22
	/// to Block40Slot25.
	/// </summary>
	internal static unsafe ulong ScaledSize16Query102(Block40Slot24* source)
	{
		return lit(source) * 16;
	}

	internal static unsafe ulong ScaledSize16Query103(Block40Slot25* source)
	{
		return liv(source) * 16;
	}

	internal static unsafe ulong ScaledSize16Query104(Block40Slot22* source)
	{
		return lix(source) * 16;
	}

	internal static unsafe ulong ScaledSize16Query105(Block40Slot23* source)
	{
		return liz(source) * 16;
	}

	/// <summary>
	/// Reads a pointer-sized value from the start of operand and returns it as an aqg pointer.
	/// operand must be non-null and point to at least that many readable bytes. The returned
	/// address is not checked.
	/// </summary>
	internal static unsafe aqg* PointerCastFromOperand106(aqo* operand)
	{
		return *(aqg**)operand;
	}

	/// <summary>
	/// Same single read as PointerCastFromOperand106, taking an aqp and returning the stored
	/// address typed as aqh. The first pointer-sized field of the operand is what comes back.
	/// </summary>
	internal static unsafe aqh* PointerCastFromOperand107(aqp* operand)
	{
		return *(aqh**)operand;
	}

	/// <summary>
	/// Returns the pointer unchanged, like PointerPassThrough2.
	/// </summary>
	internal static unsafe ulong* PointerPassThrough108(ulong* _Ptr)
	{
		return _Ptr;
	}

	internal static unsafe ulong* PointerPassThrough109(ulong* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Reads the 8 bytes at value and writes them to _Ptr, so both must be valid for 8 bytes. When
	/// the two addresses are equal the stored value is left as it was.
	/// </summary>
	internal static unsafe void CopyIteratorValue110(std.aom* allocator, ulong* _Ptr, ulong* value)
	{
		*(long*)_Ptr = (long)(*(long*)value);
	}

	/// <summary>
	/// Start of the recurring triple again: a pass-through, then two quarter-count roundings.
	/// </summary>
	internal static int IntPassThrough111(int z)
	{
		return z;
	}

	/// <summary>
	/// Same rounding as CeilQuarterCount8: 13 becomes 16 / 4 = 4.
	/// </summary>
	internal static int CeilQuarterCount112(int y)
	{
		return (y + 3) / 4;
	}

	/// <summary>
	/// Same result as CeilQuarterCount112 for every input; 3 becomes 6 / 4 = 1.
	/// </summary>
	internal static int CeilQuarterCount113(int x)
	{
		return (x + 3) / 4;
	}

	internal static int IntPassThrough114(int z)
	{
		return z;
	}

	internal static int CeilQuarterCount115(int y)
	{
		return (y + 3) / 4;
	}

	/// <summary>
	/// Rounds up to whole quarters; 2 becomes 5 / 4 = 1.
	/// </summary>
	internal static int CeilQuarterCount116(int x)
	{
		return (x + 3) / 4;
	}

	internal static int IntPassThrough117(int z)
	{
		return z;
	}

	internal static int CeilQuarterCount118(int y)
	{
		return (y + 3) / 4;
	}

	/// <summary>
	/// Rounds up to whole quarters; 12 becomes 15 / 4 = 3 with no extra step.
	/// </summary>
	internal static int CeilQuarterCount119(int x)
	{
		return (x + 3) / 4;
	}

	internal static int IntPassThrough120(int z)
	{
		return z;
	}

	internal static int CeilQuarterCount121(int y)
	{
		return (y + 3) / 4;
	}

	/// <summary>
	/// Rounds up to whole quarters; 17 becomes 20 / 4 = 5.
	/// </summary>
	internal static int CeilQuarterCount122(int x)
	{
		return (x + 3) / 4;
	}

	internal static int IntPassThrough123(int z)
	{
		return z;
	}

	internal static int CeilQuarterCount124(int y)
	{
		return (y + 3) / 4;
	}

	/// <summary>
	/// Rounds up to whole quarters; -8 becomes -5 / 4 = -1 under truncation toward zero.
	/// </summary>
	internal static int CeilQuarterCount125(int x)
	{
		return (x + 3) / 4;
	}

	internal static int IntPassThrough126(int z)
	{
		return z;
	}

	internal static int CeilQuarterCount127(int y)
	{
		return (y + 3) / 4;
	}

	/// <summary>
	/// Same quarter rounding; 100 becomes 103 / 4 = 25.
	/// </summary>
	internal static int CeilQuarterCount128(int x)
	{
		return (x + 3) / 4;
	}

	internal static int IntPassThrough129(int z)
	{
		return z;
	}

	internal static int CeilQuarterCount130(int y)
	{
		return (y + 3) / 4;
	}

	/// <summary>
	/// Same quarter rounding; 101 becomes 104 / 4 = 26.
	/// </summary>
	internal static int CeilQuarterCount131(int x)
	{
		return (x + 3) / 4;
	}

	internal static int IntPassThrough132(int z)
	{
		return z;
	}

	internal static int CeilQuarterCount133(int y)
	{
		return (y + 3) / 4;
	}

	/// <summary>
	/// Same quarter rounding; 1 becomes 4 / 4 = 1.
	/// </summary>
	internal static int CeilQuarterCount134(int x)
	{
		return (x + 3) / 4;
	}

	internal static int IntPassThrough135(int z)
	{
		return z;
	}

	internal static int CeilQuarterCount136(int y)
	{
		return (y + 3) / 4;
	}

	/// <summary>
	/// Same quarter rounding; int.MaxValue overflows on the + 3, as described for
	/// CeilQuarterCount8.
	/// </summary>
	internal static int CeilQuarterCount137(int x)
	{
		return (x + 3) / 4;
	}

	internal static int IntPassThrough138(int z)
	{
		return z;
	}

	internal static int CeilQuarterCount139(int y)
	{
		// Last two roundings of the triple pattern; results match CeilQuarterCount8 for every
		// input.
		return (y + 3) / 4;
	}

	internal static int CeilQuarterCount140(int x)
	{
		return (x + 3) / 4;
	}

	/// <summary>
	/// From here through IntPassThrough353, every method returns its argument unchanged. Unlike the
	/// earlier triples, none of them rounds.
	/// </summary>
	internal static int IntPassThrough141(int z)
	{
		return z;
	}

	internal static int IntPassThrough142(int y)
	{
		return y;
	}

	internal static int IntPassThrough143(int x)
	{
		return x;
	}

	internal static int IntPassThrough144(int z)
	{
		return z;
	}

	internal static int IntPassThrough145(int y)
	{
		return y;
	}

	internal static int IntPassThrough146(int x)
	{
		return x;
	}

	internal static int IntPassThrough147(int z)
	{
		return z;
	}

	internal static int IntPassThrough148(int y)
	{
		return y;
	}

	internal static int IntPassThrough149(int x)
	{
		return x;
	}

	internal static int IntPassThrough150(int z)
	{
		return z;
	}

	internal static int IntPassThrough151(int y)
	{
		return y;
	}

	internal static int IntPassThrough152(int x)
	{
		return x;
	}

	internal static int IntPassThrough153(int z)
	{
		return z;
	}

	internal static int IntPassThrough154(int y)
	{
		return y;
	}

	internal static int IntPassThrough155(int x)
	{
		return x;
	}

	internal static int IntPassThrough156(int z)
	{
		return z;
	}

	internal static int IntPassThrough157(int y)
	{
		return y;
	}

	internal static int IntPassThrough158(int x)
	{
		return x;
	}

	internal static int IntPassThrough159(int z)
	{
		return z;
	}

	internal static int IntPassThrough160(int y)
	{
		return y;
	}

	internal static int IntPassThrough161(int x)
	{
		return x;
	}

	internal static int IntPassThrough162(int z)
	{
		return z;
	}

	internal static int IntPassThrough163(int y)
	{
		return y;
	}

	internal static int IntPassThrough164(int x)
	{
		return x;
	}

	internal static int IntPassThrough165(int z)
	{
		return z;
	}

	internal static int IntPassThrough166(int y)
	{
		return y;
	}

	internal static int IntPassThrough167(int x)
	{
		return x;
	}

	internal static int IntPassThrough168(int z)
	{
		return z;
	}

	internal static int IntPassThrough169(int y)
	{
		return y;
	}

	/// <summary>
	/// Returns x as given, so negative and extreme values pass through untouched.
	/// </summary>
	internal static int IntPassThrough170(int x)
	{
		return x;
	}

	internal static int IntPassThrough171(int z)
	{
		return z;
	}

	internal static int IntPassThrough172(int y)
	{
		return y;
	}

	internal static int IntPassThrough173(int x)
	{
		return x;
	}

	internal static int IntPassThrough174(int z)
	{
		return z;
	}

	internal static int IntPassThrough175(int y)
	{
		return y;
	}

	internal static int IntPassThrough176(int x)
	{
		return x;
	}

	internal static int IntPassThrough177(int z)
	{
		return z;
	}

	internal static int IntPassThrough178(int y)
	{
		return y;
	}

	internal static int IntPassThrough179(int x)
	{
		return x;
	}

	internal static int IntPassThrough180(int z)
	{
		return z;
	}

	internal static int IntPassThrough181(int y)
	{
		return y;
	}

	internal static int IntPassThrough182(int x)
	{
		return x;
	}

	internal static int IntPassThrough183(int z)
	{
		return z;
	}

	internal static int IntPassThrough184(int y)
	{
		return y;
	}

	internal static int IntPassThrough185(int x)
	{
		return x;
	}

	internal static int IntPassThrough186(int z)
	{
		return z;
	}

	internal static int IntPassThrough187(int y)
	{
		return y;
	}

	internal static int IntPassThrough188(int x)
	{
		return x;
	}

	internal static int IntPassThrough189(int z)
	{
		return z;
	}

	internal static int IntPassThrough190(int y)
	{
		return y;
	}

	internal static int IntPassThrough191(int x)
	{
		return x;
	}

	internal static int IntPassThrough192(int z)
	{
		return z;
	}

	internal static int IntPassThrough193(int y)
	{
		return y;
	}

	internal static int IntPassThrough194(int x)
	{
		return x;
	}

	internal static int IntPassThrough195(int z)
	{
		return z;
	}

	internal static int IntPassThrough196(int y)
	{
		return y;
	}

	internal static int IntPassThrough197(int x)
	{
		return x;
	}

	internal static int IntPassThrough198(int z)
	{
		return z;
	}

	internal static int IntPassThrough199(int y)
	{
		return y;
	}

	internal static int IntPassThrough200(int x)
	{
		return x;
	}

	/// <summary>
	/// Identity on z; int.MinValue and int.MaxValue come back as they went in.
	/// </summary>
	internal static int IntPassThrough201(int z)
	{
		return z;
	}

	internal static int IntPassThrough202(int y)
	{
		return y;
	}

	internal static int IntPassThrough203(int x)
	{
		return x;
	}

	internal static int IntPassThrough204(int z)
	{
		return z;
	}

	internal static int IntPassThrough205(int y)
	{
		return y;
	}

	internal static int IntPassThrough206(int x)
	{
		return x;
	}

	internal static int IntPassThrough207(int z)
	{
		return z;
	}

	internal static int IntPassThrough208(int y)
	{
		return y;
	}

	internal static int IntPassThrough209(int x)
	{
		return x;
	}

	internal static int IntPassThrough210(int z)
	{
		return z;
	}

	internal static int IntPassThrough211(int y)
	{
		return y;
	}

	internal static int IntPassThrough212(int x)
	{
		return x;
	}

	internal static int IntPassThrough213(int z)
	{
		return z;
	}

	internal static int IntPassThrough214(int y)
	{
		return y;
	}

	internal static int IntPassThrough215(int x)
	{
		return x;
	}

	internal static int IntPassThrough216(int z)
	{
		return z;
	}

	internal static int IntPassThrough217(int y)
	{
		return y;
	}

	internal static int IntPassThrough218(int x)
	{
		return x;
	}

	internal static int IntPassThrough219(int z)
	{
		return z;
	}

	internal static int IntPassThrough220(int y)
	{
		return y;
	}

	internal static int IntPassThrough221(int x)
	{
		return x;
	}

	internal static int IntPassThrough222(int z)
	{
		return z;
	}

	internal static int IntPassThrough223(int y)
	{
		return y;
	}

	internal static int IntPassThrough224(int x)
	{
		return x;
	}

	internal static int IntPassThrough225(int z)
	{
		return z;
	}

	internal static int IntPassThrough226(int y)
	{
		return y;
	}

	internal static int IntPassThrough227(int x)
	{
		return x;
	}

	internal static int IntPassThrough228(int z)
	{
		return z;
	}

	internal static int IntPassThrough229(int y)
	{
		return y;
	}

	internal static int IntPassThrough230(int x)
	{
		return x;
	}

	internal static int IntPassThrough231(int z)
	{
		return z;
	}

	internal static int IntPassThrough232(int y)
	{
		return y;
	}

	internal static int IntPassThrough233(int x)
	{
		return x;
	}

	internal static int IntPassThrough234(int z)
	{
		return z;
	}

	internal static int IntPassThrough235(int y)
	{
		return y;
	}

	internal static int IntPassThrough236(int x)
	{
		return x;
	}

	internal static int IntPassThrough237(int z)
	{
		return z;
	}

	internal static int IntPassThrough238(int y)
	{
		return y;
	}

	internal static int IntPassThrough239(int x)
	{
		return x;
	}

	/// <summary>
	/// Identity on z, like the rest of this run.
	/// </summary>
	internal static int IntPassThrough240(int z)
	{
		return z;
	}

	internal static int IntPassThrough241(int y)
	{
		return y;
	}

	internal static int IntPassThrough242(int x)
	{
		return x;
	}

	internal static int IntPassThrough243(int z)
	{
		return z;
	}

	internal static int IntPassThrough244(int y)
	{
		return y;
	}

	internal static int IntPassThrough245(int x)
	{
		return x;
	}

	internal static int IntPassThrough246(int z)
	{
		return z;
	}

	internal static int IntPassThrough247(int y)
	{
		return y;
	}

	internal static int IntPassThrough248(int x)
	{
		return x;
	}

	internal static int IntPassThrough249(int z)
	{
		return z;
	}

	internal static int IntPassThrough250(int y)
	{
		return y;
	}

	internal static int IntPassThrough251(int x)
	{
		return x;
	}

	internal static int IntPassThrough252(int z)
	{
		return z;
	}

	internal static int IntPassThrough253(int y)
	{
		return y;
	}

	internal static int IntPassThrough254(int x)
	{
		return x;
	}

	internal static int IntPassThrough255(int z)
	{
		return z;
	}

	internal static int IntPassThrough256(int y)
	{
		return y;
	}

	internal static int IntPassThrough257(int x)
	{
		return x;
	}

	internal static int IntPassThrough258(int z)
	{
		return z;
	}

	internal static int IntPassThrough259(int y)
	{
		return y;
	}

	internal static int IntPassThrough260(int x)
	{
		return x;
	}

	internal static int IntPassThrough261(int z)
	{
		return z;
	}

	internal static int IntPassThrough262(int y)
	{
		return y;
	}

	internal static int IntPassThrough263(int x)
	{
		return x;
	}

	internal static int IntPassThrough264(int z)
	{
		return z;
	}

	internal static int IntPassThrough265(int y)
	{
		return y;
	}

	internal static int IntPassThrough266(int x)
	{
		return x;
	}

	internal static int IntPassThrough267(int z)
	{
		return z;
	}

	internal static int IntPassThrough268(int y)
	{
		return y;
	}

	internal static int IntPassThrough269(int x)
	{
		return x;
	}

	internal static int IntPassThrough270(int z)
	{
		return z;
	}

	internal static int IntPassThrough271(int y)
	{
		return y;
	}

	internal static int IntPassThrough272(int x)
	{
		return x;
	}

	internal static int IntPassThrough273(int z)
	{
		return z;
	}

	internal static int IntPassThrough274(int y)
	{
		return y;
	}

	internal static int IntPassThrough275(int x)
	{
		return x;
	}

	internal static int IntPassThrough276(int z)
	{
		return z;
	}

	internal static int IntPassThrough277(int y)
	{
		return y;
	}

	internal static int IntPassThrough278(int x)
	{
		return x;
	}

	internal static int IntPassThrough279(int z)
	{
		return z;
	}

	/// <summary>
	/// Identity on y, like the rest of this run.
	/// </summary>
	internal static int IntPassThrough280(int y)
	{
		return y;
	}

	internal static int IntPassThrough281(int x)
	{
		return x;
	}

	internal static int IntPassThrough282(int z)
	{
		return z;
	}

	internal static int IntPassThrough283(int y)
	{
		return y;
	}

	internal static int IntPassThrough284(int x)
	{
		return x;
	}

	internal static int IntPassThrough285(int z)
	{
		return z;
	}

	internal static int IntPassThrough286(int y)
	{
		return y;
	}

	internal static int IntPassThrough287(int x)
	{
		return x;
	}

	internal static int IntPassThrough288(int z)
	{
		return z;
	}

	internal static int IntPassThrough289(int y)
	{
		return y;
	}

	internal static int IntPassThrough290(int x)
	{
		return x;
	}

	internal static int IntPassThrough291(int z)
	{
		return z;
	}

	internal static int IntPassThrough292(int y)
	{
		return y;
	}

	internal static int IntPassThrough293(int x)
	{
		return x;
	}

	internal static int IntPassThrough294(int z)
	{
		return z;
	}

	internal static int IntPassThrough295(int y)
	{
		return y;
	}

	internal static int IntPassThrough296(int x)
	{
		return x;
	}

	internal static int IntPassThrough297(int z)
	{
		return z;
	}

	internal static int IntPassThrough298(int y)
	{
		return y;
	}

	internal static int IntPassThrough299(int x)
	{
		return x;
	}

	internal static int IntPassThrough300(int z)
	{
		return z;
	}

	internal static int IntPassThrough301(int y)
	{
		return y;
	}

	internal static int IntPassThrough302(int x)
	{
		return x;
	}

	internal static int IntPassThrough303(int z)
	{
		return z;
	}

	internal static int IntPassThrough304(int y)
	{
		return y;
	}

	internal static int IntPassThrough305(int x)
	{
		return x;
	}

	internal static int IntPassThrough306(int z)
	{
		return z;
	}

	internal static int IntPassThrough307(int y)
	{
		return y;
	}

	internal static int IntPassThrough308(int x)
	{
		return x;
	}

	internal static int IntPassThrough309(int z)
	{
		return z;
	}

	internal static int IntPassThrough310(int y)
	{
		return y;
	}

	internal static int IntPassThrough311(int x)
	{
		return x;
	}

	internal static int IntPassThrough312(int z)
	{
		return z;
	}

	internal static int IntPassThrough313(int y)
	{
		return y;
	}

	internal static int IntPassThrough314(int x)
	{
		return x;
	}

	internal static int IntPassThrough315(int z)
	{
		return z;
	}

	internal static int IntPassThrough316(int y)
	{
		return y;
	}

	internal static int IntPassThrough317(int x)
	{
		return x;
	}

	internal static int IntPassThrough318(int z)
	{
		return z;
	}

	internal static int IntPassThrough319(int y)
	{
		return y;
	}

	/// <summary>
	/// Identity on x, like the rest of this run.
	/// </summary>
	internal static int IntPassThrough320(int x)
	{
		return x;
	}

	internal static int IntPassThrough321(int z)
	{
		return z;
	}

	internal static int IntPassThrough322(int y)
	{
		return y;
	}

	internal static int IntPassThrough323(int x)
	{
		return x;
	}

	internal static int IntPassThrough324(int z)
	{
		return z;
	}

	internal static int IntPassThrough325(int y)
	{
		return y;
	}

	internal static int IntPassThrough326(int x)
	{
		return x;
	}

	internal static int IntPassThrough327(int z)
	{
		return z;
	}

	internal static int IntPassThrough328(int y)
	{
		return y;
	}

	internal static int IntPassThrough329(int x)
	{
		return x;
	}

	internal static int IntPassThrough330(int z)
	{
		return z;
	}

	internal static int IntPassThrough331(int y)
	{
		return y;
	}

	internal static int IntPassThrough332(int x)
	{
		return x;
	}

	internal static int IntPassThrough333(int z)
	{
		return z;
	}

	internal static int IntPassThrough334(int y)
	{
		return y;
	}

	internal static int IntPassThrough335(int x)
	{
		return x;
	}

	internal static int IntPassThrough336(int z)
	{
		return z;
	}

	internal static int IntPassThrough337(int y)
	{
		return y;
	}

	internal static int IntPassThrough338(int x)
	{
		return x;
	}

	internal static int IntPassThrough339(int z)
	{
		return z;
	}

	internal static int IntPassThrough340(int y)
	{
		return y;
	}

	internal static int IntPassThrough341(int x)
	{
		return x;
	}

	internal static int IntPassThrough342(int z)
	{
		return z;
	}

	internal static int IntPassThrough343(int y)
	{
		return y;
	}

	internal static int IntPassThrough344(int x)
	{
		return x;
	}

	internal static int IntPassThrough345(int z)
	{
		return z;
	}

	internal static int IntPassThrough346(int y)
	{
		return y;
	}

	internal static int IntPassThrough347(int x)
	{
		return x;
	}

	internal static int IntPassThrough348(int z)
	{
		return z;
	}

	internal static int IntPassThrough349(int y)
	{
		return y;
	}

	internal static int IntPassThrough350(int x)
	{
		return x;
	}

	internal static int IntPassThrough351(int z)
	{
		return z;
	}

	internal static int IntPassThrough352(int y)
	{
		return y;
	}

	/// <summary>
	/// Last of the pass-through run; the methods that follow return a constant instead of their
	/// input.
	/// </summary>
	internal static int IntPassThrough353(int x)
	{
		return x;
	}

	/// <summary>
	/// Returns 1 for aqs regardless of source, null included. ConstantOneKind355 gives the same
	/// value for the same type.
	/// </summary>
	internal static unsafe int ConstantOneKind354(aqs* source)
	{
		return 1;
	}

	internal static unsafe int ConstantOneKind355(aqs* source)
	{
		return 1;
	}

	/// <summary>
	/// Constant 1 for aqt pointers.
	/// </summary>
	internal static unsafe int ConstantOneKind356(aqt* source)
	{
		return 1;
	}

	internal static unsafe int ConstantOneKind357(aqt* source)
	{
		return 1;
	}

	/// <summary>
	/// Constant 1 for aqu pointers.
	/// </summary>
	internal static unsafe int ConstantOneKind358(aqu* source)
	{
		return 1;
	}

	internal static unsafe int ConstantOneKind359(aqu* source)
	{
		return 1;
	}

	/// <summary>
	/// Constant 1 for aqv pointers.
	/// </summary>
	internal static unsafe int ConstantOneKind360(aqv* source)
	{
		return 1;
	}

	internal static unsafe int ConstantOneKind361(aqv* source)
	{
		return 1;
	}

	/// <summary>
	/// Constant 1 for aqw pointers.
	/// </summary>
	internal static unsafe int ConstantOneKind362(aqw* source)
	{
		return 1;
	}

	internal static unsafe int ConstantOneKind363(aqw* source)
	{
		return 1;
	}

	/// <summary>
	/// Constant 1 for Block64Slot10. From here the Block64Slot types each get a pair of methods
	/// that both return 1.
	/// </summary>
	internal static unsafe int ConstantOneKind364(Block64Slot10* source)
	{
		return 1;
	}

	internal static unsafe int ConstantOneKind365(Block64Slot10* source)
	{
		return 1;
	}

	internal static unsafe int ConstantOneKind366(Block64Slot11* source)
	{
		return 1;
	}

	internal static unsafe int ConstantOneKind367(Block64Slot11* source)
	{
		return 1;
	}

	internal static unsafe int ConstantOneKind368(Block64Slot08* source)
	{
		return 1;
	}

	internal static unsafe int ConstantOneKind369(Block64Slot08* source)
	{
		return 1;
	}

	internal static unsafe int ConstantOneKind370(Block64Slot09* source)
	{
		return 1;
	}

	internal static unsafe int ConstantOneKind371(Block64Slot09* source)
	{
		return 1;
	}

	internal static unsafe int ConstantOneKind372(Block64Slot07* source)
	{
		return 1;
	}

	internal static unsafe int ConstantOneKind373(Block64Slot07* source)
	{
		return 1;
	}

	/// <summary>
	/// Constant 1 for Block64Slot05; the pointed-to data is never read.
	/// </summary>
	internal static unsafe int ConstantOneKind374(Block64Slot05* source)
	{
		return 1;
	}

	internal static unsafe int ConstantOneKind375(Block64Slot05* source)
	{
		return 1;
	}

	internal static unsafe int ConstantOneKind376(Block64Slot06* source)
	{
		return 1;
	}

	internal static unsafe int ConstantOneKind377(Block64Slot06* source)
	{
		return 1;
	}

	internal static unsafe int ConstantOneKind378(Block64Slot03* source)
	{
		return 1;
	}

	internal static unsafe int ConstantOneKind379(Block64Slot03* source)
	{
		return 1;
	}

	internal static unsafe int ConstantOneKind380(Block64Slot04* source)
	{
		return 1;
	}

	internal static unsafe int ConstantOneKind381(Block64Slot04* source)
	{
		return 1;
	}

	/// <summary>
	/// Constant 1 for Block64Slot15.
	/// </summary>
	internal static unsafe int ConstantOneKind382(Block64Slot15* source)
	{
		return 1;
	}

	internal static unsafe int ConstantOneKind383(Block64Slot15* source)
	{
		return 1;
	}

	internal static unsafe int ConstantOneKind384(Block64Slot16* source)
	{
		return 1;
	}

	internal static unsafe int ConstantOneKind385(Block64Slot16* source)
	{
		return 1;
	}

	internal static unsafe int ConstantOneKind386(Block64Slot13* source)
	{
		return 1;
	}

	internal static unsafe int ConstantOneKind387(Block64Slot13* source)
	{
		return 1;
	}

	internal static unsafe int ConstantOneKind388(Block64Slot14* source)
	{
		return 1;
	}

	internal static unsafe int ConstantOneKind389(Block64Slot14* source)
	{
		return 1;
	}

	/// <summary>
	/// Constant 1 for Block64Slot52.
	/// </summary>
	internal static unsafe int ConstantOneKind390(Block64Slot52* source)
	{
		return 1;
	}

	internal static unsafe int ConstantOneKind391(Block64Slot52* source)
	{
		return 1;
	}

	internal static unsafe int ConstantOneKind392(Block64Slot47* source)
	{
		return 1;
	}

	internal static unsafe int ConstantOneKind393(Block64Slot47* source)
	{
		return 1;
	}

	internal static unsafe int ConstantOneKind394(Block64Slot45* source)
	{
		return 1;
	}

	internal static unsafe int ConstantOneKind395(Block64Slot45* source)
	{
		return 1;
	}

	internal static unsafe int ConstantOneKind396(Block64Slot51* source)
	{
		return 1;
	}

	internal static unsafe int ConstantOneKind397(Block64Slot51* source)
	{
		return 1;
	}

	internal static unsafe int ConstantOneKind398(Block64Slot46* source)
	{
		return 1;
	}

	internal static unsafe int ConstantOneKind399(Block64Slot46* source)
	{
		return 1;
	}

	/// <summary>
	/// Constant 1 for Block64Slot43.
	/// </summary>
	internal static unsafe int ConstantOneKind400(Block64Slot43* source)
	{
		return 1;
	}

	internal static unsafe int ConstantOneKind401(Block64Slot43* source)
	{
		return 1;
	}

	internal static unsafe int ConstantOneKind402(Block64Slot44* source)
	{
		return 1;
	}

	internal static unsafe int ConstantOneKind403(Block64Slot44* source)
	{
		return 1;
	}

	/// <summary>
	/// Constant 1 for arf. The following types arg, arh, ari and arj also come in pairs that return
	/// 1.
	/// </summary>
	internal static unsafe int ConstantOneKind404(arf* source)
	{
		return 1;
	}

	internal static unsafe int ConstantOneKind405(arf* source)
	{
		return 1;
	}

	internal static unsafe int ConstantOneKind406(arg* source)
	{
		return 1;
	}

	internal static unsafe int ConstantOneKind407(arg* source)
	{
		return 1;
	}

	internal static unsafe int ConstantOneKind408(arh* source)
	{
		return 1;
	}

	internal static unsafe int ConstantOneKind409(arh* source)
	{
		return 1;
	}

	internal static unsafe int ConstantOneKind410(ari* source)
	{
		return 1;
	}

	internal static unsafe int ConstantOneKind411(ari* source)
	{
		return 1;
	}

	internal static unsafe int ConstantOneKind412(arj* source)
	{
		return 1;
	}

	internal static unsafe int ConstantOneKind413(arj* source)
	{
		return 1;
	}

	/// <summary>
	/// Constant 1 for ark. Unlike the preceding types, ark has only this single method.
	/// </summary>
	internal static unsafe int ConstantOneKind414(ark* source)
	{
		return 1;
	}
}
