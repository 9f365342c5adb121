/*
 * Shows a 64-bit Data value as a square grid of booleans, NumChannels by NumChannels, where cell
 * (row, column) is bit row*8+column. Init builds the grid once, on the first Loaded event. After
 * that, edits to cells write back into Data through OnCollectionChanged, and changes to Data are
 * copied into the cells by OnDataChanged. Each side writes only values that differ, so an update
 * does not bounce back and forth between them.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Collections.Specialized;

namespace Components.UI.VideoControls
{
    public partial class RoutingPane : UserControl, INotifyPropertyChanged
    {
        public RoutingPane()
        {
            InitializeComponent();
        }

        private List<ObservableCollection<Boolean>> _Bits;

        public event PropertyChangedEventHandler PropertyChanged;

        public static readonly DependencyProperty DataProperty = DependencyProperty.Register("Data", typeof(UInt64), typeof(RoutingPane), new PropertyMetadata((UInt64)0, OnDataChanged));
        /// <summary>
        /// Defaults to 4; it is read only while the grid is built and while Data is copied in, so
        /// changing it later does not resize the grid.
        /// </summary>
        public static readonly DependencyProperty NumChannelsProperty = DependencyProperty.Register("NumChannels", typeof(int), typeof(RoutingPane), new PropertyMetadata(4));

        /// <summary>
        /// Loaded fires again each time the control re-enters the visual tree; this flag stops the
        /// grid from being rebuilt.
        /// </summary>
        protected bool _HasLoaded = false;

        private void TheRoutingPane_Loaded(object sender, RoutedEventArgs e)
        {
            if (!_HasLoaded)
            {
                Init();
                _HasLoaded = true;
            }
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ObservableCollection<bool> collection = sender as ObservableCollection<bool>;
            // Example: row 1, column 2 gives bit 10, mask 0x400. NewStartingIndex is the index
            // that the indexer replaced.
            int row = Bits.IndexOf(collection);
            int column = e.NewStartingIndex;
            UInt64 mask = (1ul << ((row * 8) + column));
            // Setting Data runs OnDataChanged, which finds this cell already equal and leaves it
            // alone.
            if (collection[column])
                Data |= mask;
            else
                Data &= ~mask;
        }

        public UInt64 Data
        {
            get { return (UInt64)GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }

        public int NumChannels
        {
            get { return (int)GetValue(NumChannelsProperty); }
            set { SetValue(NumChannelsProperty, value); }
        }

        public List<ObservableCollection<bool>> Bits
        {
            get { return _Bits; }
            set { _Bits = value; }
        }

        protected void Init()
        {
            _Bits = new List<ObservableCollection<bool>>();
            for (int i = 0; i < NumChannels; i++)
            {
                ObservableCollection<bool> channels = new ObservableCollection<bool>();
                for (int j = 0; j < NumChannels; j++)
                {
                    // Example: Data 0x0201 sets cells (0,0) and (1,1), bit 9. Cells with a row or
                    // column of 8 or more start false.
                    channels.Add(i < 8 && j < 8 && ((Data >> ((i * 8) + j)) & 1) == 1);
                }
                _Bits.Add(channels);
                // Subscribing after the row is filled means the initial Adds do not write back to
                // Data.
                _Bits.Last().CollectionChanged += OnCollectionChanged;
            }
            // Data set before load is applied to the new cells as they are created.
            NotifyPropertyChanged("Bits");
        }

        /// <summary>
        /// Before Loaded, _Bits is null and nothing is copied; Init reads Data itself when it
        /// builds the grid.
        /// </summary>
        private static void OnDataChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            RoutingPane pane = sender as RoutingPane;
            if (pane != null)
            {
                if (pane._Bits != null)
                {
                    // Each of the 64 bits maps to row i/8 and column i%8. With 4 channels, bit 10
                    // is cell (1,2), while bit 12, column 4, lies outside the grid and is skipped.
                    for (int i = 0; i < 64; i++)
                    {
                        if (i / 8 < pane.NumChannels && i % 8 < pane.NumChannels)
                        {
                            // Only cells whose value differs are written, so unchanged cells raise
                            // no CollectionChanged and no write back to Data.
                            if (pane._Bits[i / 8][i % 8] != (((pane.Data >> i) & 1) == 1))
                                pane._Bits[i / 8][i % 8] = (((pane.Data >> i) & 1) == 1);
                        }
                    }
                }
            }
        }

        protected void NotifyPropertyChanged(string property)
        {
            if(PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }
}
