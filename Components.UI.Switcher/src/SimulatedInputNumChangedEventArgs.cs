/*
 * Event data carrying one simulated input number, fixed by the constructor.
 */
using System;

namespace Components.UI.Switcher
{
  public class SimulatedInputNumChangedEventArgs : EventArgs
  {
    public readonly int iSimInpNum;
    public SimulatedInputNumChangedEventArgs(int SIN)
    {
      iSimInpNum = SIN;
    }
  }
}
