using System.Timers;
using System.Windows;
using FrameWork.Data;

namespace Components.UI.CG
{
}
