using System.Windows.Input;

using Framework.UI;
using Framework.UI.Commands;

namespace Modules2.Replay.WPF
{
    /// <summary>
    /// The DSK panel of one output: it shows whichever DSK the output holds now (outputs trade
    /// DSKs on a take, so RefreshBindingsToModel re-reads them all), with resets for position and
    /// crop and the three fade speed presets (seconds).
    /// </summary>
    public class DSKViewModel : ObservableObject
    {
        private readonly Overlays m_overlays;
        private readonly int m_output;

        public DSKViewModel(Overlays overlays, int output)
        {
            m_overlays = overlays;
            m_output = output;
            ResetPosCmd = new DelegateCommand(() => { OffsetX = 0; OffsetY = 0; ScaleX = 1; ScaleY = 1; });
            ResetCropCmd = new DelegateCommand(() => { CropLeft = 0; CropRight = 0; CropTop = 0; CropBottom = 0; });
        }

        private DSKModel Model { get { return m_overlays.GetDSKOnOutput(m_output); } }

        public double SlowFXSpeed { get { return 2.0; } }
        public double MediumFXSpeed { get { return 1.0; } }
        public double FastFXSpeed { get { return 0.5; } }

        public ICommand ResetPosCmd { get; private set; }
        public ICommand ResetCropCmd { get; private set; }

        public bool IsFadeOn { get { return Model.IsFadeOn; } set { Model.IsFadeOn = value; OnPropertyChanged("IsFadeOn"); } }
        public double LengthMultiplier { get { return Model.LengthMultiplier; } set { Model.LengthMultiplier = value; OnPropertyChanged("LengthMultiplier"); } }
        public double DefaultLength { get { return Model.DefaultLength; } set { Model.DefaultLength = value; OnPropertyChanged("DefaultLength"); } }
        public bool EnablePositioning { get { return Model.EnablePositioning; } set { Model.EnablePositioning = value; OnPropertyChanged("EnablePositioning"); } }
        public double OffsetX { get { return Model.OffsetX; } set { Model.OffsetX = value; OnPropertyChanged("OffsetX"); } }
        public double OffsetY { get { return Model.OffsetY; } set { Model.OffsetY = value; OnPropertyChanged("OffsetY"); } }
        public double ScaleX { get { return Model.ScaleX; } set { Model.ScaleX = value; OnPropertyChanged("ScaleX"); } }
        public double ScaleY { get { return Model.ScaleY; } set { Model.ScaleY = value; OnPropertyChanged("ScaleY"); } }
        public bool EnableCrop { get { return Model.EnableCrop; } set { Model.EnableCrop = value; OnPropertyChanged("EnableCrop"); } }
        public double CropLeft { get { return Model.CropLeft; } set { Model.CropLeft = value; OnPropertyChanged("CropLeft"); } }
        public double CropRight { get { return Model.CropRight; } set { Model.CropRight = value; OnPropertyChanged("CropRight"); } }
        public double CropTop { get { return Model.CropTop; } set { Model.CropTop = value; OnPropertyChanged("CropTop"); } }
        public double CropBottom { get { return Model.CropBottom; } set { Model.CropBottom = value; OnPropertyChanged("CropBottom"); } }

        public void RefreshBindingsToModel()
        {
            OnPropertyChanged(null);
        }
    }
}
