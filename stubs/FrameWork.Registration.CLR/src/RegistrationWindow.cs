// Stands in for the engine's legacy registration window (serial plus a registration code that
// the product key checks). The key is not here, so no code is accepted: the window says so and
// reports success only for a product the licence server has already registered.
using System;
using System.Windows;

namespace FrameWork.Versions.Base.CLR
{
    public class RegistrationWindow : IDisposable
    {
        private string m_Serial = string.Empty;

        public void SetSerialNumberText(string serial)
        {
            m_Serial = serial ?? string.Empty;
        }

        public void SetMaskEnabled(bool enabled)
        {
        }

        public bool? ShowDialog()
        {
            Registration registration = Registration.GetRegistrationObject();
            if (registration != null && registration.IsRegistered())
                return true;
            MessageBox.Show("Legacy registration cannot check a registration code for serial " + m_Serial + ".", "Registration");
            return false;
        }

        public void Dispose()
        {
        }
    }
}
