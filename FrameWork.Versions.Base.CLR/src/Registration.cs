using System;

namespace FrameWork.Versions.Base.CLR
{
    /// <summary>
    /// The product's registration: its category, the serial entered and the time the licence
    /// server granted. Only a licence-server answer (SetRegistrationTimeout with days left)
    /// registers the product; the grant lasts for this process and is not stored, so each start
    /// asks the server again.
    /// </summary>
    public class Registration
    {
        private static Registration ms_Registration;

        private readonly ProductCategory m_Category;
        private string m_Serial = string.Empty;
        private DateTime m_Expiry = DateTime.MinValue;

        private Registration(ProductCategory category)
        {
            m_Category = category;
        }

        /// <summary>
        /// Makes the registration object for a category current; asking again for the same
        /// category keeps the object and its state.
        /// </summary>
        public static Registration InitRegistrationObject(ProductCategory category)
        {
            if (ms_Registration == null || ms_Registration.m_Category != category)
                ms_Registration = new Registration(category);
            return ms_Registration;
        }

        public static Registration GetRegistrationObject()
        {
            return ms_Registration;
        }

        public ProductCategory ProductCategory()
        {
            return m_Category;
        }

        /// <summary>
        /// The model a serial stands for is known only once the licence machinery has verified
        /// it, which nothing here does, so the model stays "needs verification".
        /// </summary>
        public ProductType ProductType()
        {
            return CLR.ProductType.SERIAL_NEEDS_VERIFICATION;
        }

        public string SerialNumber()
        {
            return m_Serial;
        }

        /// <summary>
        /// Stores the serial; an empty one is rejected. A new serial drops the time granted to
        /// the old one.
        /// </summary>
        public bool SetSerialNumber(string serial)
        {
            if (string.IsNullOrWhiteSpace(serial))
                return false;
            if (!string.Equals(m_Serial, serial.Trim(), StringComparison.OrdinalIgnoreCase))
                m_Expiry = DateTime.MinValue;
            m_Serial = serial.Trim();
            return true;
        }

        /// <summary>
        /// Applies the days left the licence server reported; 0 or less leaves no time.
        /// </summary>
        public void SetRegistrationTimeout(int daysLeft)
        {
            m_Expiry = daysLeft > 0 ? DateTime.Now.AddDays(daysLeft) : DateTime.MinValue;
        }

        public int TimeLimitedHoursLeft()
        {
            return m_Expiry > DateTime.Now ? (int)(m_Expiry - DateTime.Now).TotalHours : 0;
        }

        /// <summary>
        /// Registered while a serial is set and the licence server's time has not run out.
        /// </summary>
        public bool IsRegistered()
        {
            return m_Serial.Length > 0 && TimeLimitedHoursLeft() > 0;
        }

        public void NukeRegistration()
        {
            m_Serial = string.Empty;
            m_Expiry = DateTime.MinValue;
        }

        /// <summary>
        /// An AV-test serial ("AVTS...") counts only once the licence server has registered it;
        /// the prefix alone grants nothing.
        /// </summary>
        public bool IsAvTestMode()
        {
            return m_Serial.StartsWith("AVTS", StringComparison.OrdinalIgnoreCase) && IsRegistered();
        }

        /// <summary>
        /// The id the licence server binds a serial to: the machine's first hardware id.
        /// </summary>
        public string HardwareId()
        {
            return PluginFeature.HardwareId(0);
        }

        public string ComputerPlatform()
        {
            return Environment.Is64BitOperatingSystem ? "x64" : "x86";
        }

        public string ZennoNiaHardwareType()
        {
            return ProductType().ToString();
        }
    }
}
