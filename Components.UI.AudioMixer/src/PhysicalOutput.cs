namespace Components.UI.AudioMixer
{
    public class PhysicalOutput
    {
        private string _Id;
        private bool _UsesSolo;
        /// <summary>
        /// -1 means the system has not sent a value yet; 0 and 1 are the set states.
        /// </summary>
        private int _MinusTalkShowDirect = -1;
        private string _LogicalSource;
        private string _SecondaryOutputSlider;
        private bool _IsConfigurable;
        /// <summary>
        /// Index is a plain stored value; nothing here checks it against a range or keeps it
        /// unique.
        /// </summary>
        private int _Index;

        public string Id
        {
            get { return _Id; }
            set { _Id = value; }
        }
        public bool UsesSolo
        {
            get { return _UsesSolo; }
            set { _UsesSolo = value; }
        }
        /// <summary>
        /// Value received from the system designating whether internal audio is shown when this output is in minus-talk mode,
        /// or if external audio is shown instead.  This is a 1/0 value or -1 (if not set).
        /// </summary>
        public int MinusTalkShowDirect
        {
            get { return _MinusTalkShowDirect; }
            set { _MinusTalkShowDirect = value; }
        }
        public string LogicalSource
        {
            get { return _LogicalSource; }
            set { _LogicalSource = value; }
        }
        public string SecondaryOutputSlider
        {
            get { return _SecondaryOutputSlider; }
            set { _SecondaryOutputSlider = value; }
        }
        public bool IsConfigurable
        {
            get { return _IsConfigurable; }
            set { _IsConfigurable = value; }
        }
        public int Index
        {
            get { return _Index; }
            set { _Index = value; }
        }
    }
}
