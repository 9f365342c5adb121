// Stand-in for FrameWork.Intel.CLR.QSV (the CPU hardware-encoder probe). It has no access to the
// encoder hardware, so it reports no hardware support.
namespace FrameWork.Intel.CLR
{
    public static class QSV
    {
        public const int no_hardware = 0;
        public const int gen_4_hardware = 4;

        public static int CheckHardwareSupport()
        {
            return no_hardware;
        }
    }
}
