using System.Timers;
using System.Windows;
using FrameWork.Data;
using FrameWork.Data.CLR;

namespace Components.UI.CG
{
}
