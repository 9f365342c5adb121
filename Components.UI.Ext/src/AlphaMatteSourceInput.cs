using Framework.UI.Video;

namespace Components.UI.Ext
{
    /// <summary>
    /// An input that can carry the alpha matte of the input just before it.
    /// </summary>
    public class AlphaMatteSourceInput
    {
        private readonly IExtApp m_App;
        private readonly int m_SwitcherIn;

        public AlphaMatteSourceInput(IExtApp app, int switcherIn, bool hasAlphaEnabled)
        {
            m_App = app;
            m_SwitcherIn = switcherIn;
            HasAlphaEnabled = hasAlphaEnabled;
        }

        public bool HasAlphaEnabled { get; set; }

        /// <summary>
        /// Input n acts as alpha for n - 1; off clears it (-1).
        /// </summary>
        public void ActAsAplha(bool enable)
        {
            var config = m_App.CombineVideoConfiguration;
            if (config == null || m_SwitcherIn < 0 || m_SwitcherIn >= config.Inputs.Count)
            {
                return;
            }

            using (var change_block = new RootViewModel.ChangeBlock(config))
            {
                do
                {
                    config.Inputs[m_SwitcherIn].ActAsAlphaFor = enable ? (m_SwitcherIn - 1) : -1;
                } while (!config.Owner.ChangedAndSync(change_block));
            }
        }
    }
}
