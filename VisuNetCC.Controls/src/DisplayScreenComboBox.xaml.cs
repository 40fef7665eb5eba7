/*
 * Shows a WPF combo box of displays built from a Display sequence and keeps it in two-way sync
 * with two bound properties: a device path and a multi-monitor flag. Changing ItemsSource rebuilds
 * the items and then reselects. Changing either bound property reselects. A user selection writes
 * both properties back, and a flag keeps the callbacks raised by those writes from running the
 * refresh again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using VisuNetCC.Controls.Properties;
using VisuNetServiceContracts;

namespace VisuNetCC.Controls
{
    /// <summary>
    /// Interaction logic for DisplayScreenComboBox.xaml
    /// </summary>
    public partial class DisplayScreenComboBox : UserControl
    {
        /// <summary>
        /// True only while the selection handler writes IsMultimonitor and DisplayScreenDevicePath,
        /// so the change callbacks those writes trigger return early instead of rebuilding or
        /// reselecting.
        /// </summary>
        bool inEdit = false;

        /// <summary>
        /// Default is the empty string, which UpdateComboBoxValue treats like the multi-monitor
        /// case by selecting index 0.
        /// </summary>
        public static readonly DependencyProperty DisplayScreenDevicePathProperty = DependencyProperty.Register("DisplayScreenDevicePath", typeof(string),
                                                        typeof(DisplayScreenComboBox),
                                                         new FrameworkPropertyMetadata(string.Empty,
                                                            FrameworkPropertyMetadataOptions.BindsTwoWayByDefault)
                                                            {
                                                                BindsTwoWayByDefault = true,
                                                                PropertyChangedCallback = new PropertyChangedCallback(DisplayScreenDevicePath_PropertyChanged)
                                                            }
                                                );
        /// <summary>
        /// Shares the device-path callback, so flipping the flag also reselects; with the default
        /// of true, the first item is chosen until the flag is set false.
        /// </summary>
        public static readonly DependencyProperty IsMultimonitorProperty = DependencyProperty.Register("IsMultimonitor", typeof(bool),
                                                        typeof(DisplayScreenComboBox),
                                                         new FrameworkPropertyMetadata(true,
                                                            FrameworkPropertyMetadataOptions.BindsTwoWayByDefault)
                                                            {
                                                                BindsTwoWayByDefault = true,
                                                                PropertyChangedCallback = new PropertyChangedCallback(DisplayScreenDevicePath_PropertyChanged)
                                                            }
                                                );
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(IEnumerable<Display>),
                                                        typeof(DisplayScreenComboBox),
                                                         new UIPropertyMetadata(null,
                                                                                new PropertyChangedCallback(ItemsSource_PropertyChanged))
                                                );

        public DisplayScreenComboBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Handles changes to both DisplayScreenDevicePath and IsMultimonitor; a null new value,
        /// such as a path set to null, leaves the current selection unchanged.
        /// </summary>
        private static void DisplayScreenDevicePath_PropertyChanged(DependencyObject dobj, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null) return;

            DisplayScreenComboBox me = (DisplayScreenComboBox)dobj;

            me.UpdateComboBoxValue();
        }

        /// <summary>
        /// A null source leaves the existing items in place rather than clearing them.
        /// </summary>
        private static void ItemsSource_PropertyChanged(DependencyObject dobj, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null) return;

            DisplayScreenComboBox me = (DisplayScreenComboBox)dobj;

            me.UpdateComboBoxItems();
        }


        public string DisplayScreenDevicePath
        {
            get
            {
                return (string)GetValue(DisplayScreenDevicePathProperty);
            }
            set
            {
                // Skips SetValue when the value is unchanged, so assigning the same value through
                // this setter raises no change callback.
                if (value != DisplayScreenDevicePath) 
                    SetValue(DisplayScreenDevicePathProperty, value);

            }
        }
        public bool IsMultimonitor
        {
            get
            {
                return (bool)GetValue(IsMultimonitorProperty);
            }
            set
            {
                if (value != IsMultimonitor)
                    SetValue(IsMultimonitorProperty, value);

            }
        }

        public IEnumerable<Display> ItemsSource
        {
            get { return (IEnumerable<Display>)GetValue(ItemsSourceProperty); }
            set
            {
                SetValue(ItemsSourceProperty, value);
            }
        }

        /// <summary>
        /// Selects the item matching the current properties; returns early before initialization,
        /// during a selection write-back, or when there are no items to select from.
        /// </summary>
        private void UpdateComboBoxValue()
        {
            if (!IsInitialized)
                return;

            if (inEdit)
                return;

            if (comboBox.Items.Count == 0)
                return;

            var isMultimonitor = IsMultimonitor;
            var path = DisplayScreenDevicePath;

            // Index 0 holds the expand-over-all entry when the source contains a display with
            // Index 0, because that entry is inserted at the front.
            if (isMultimonitor || string.IsNullOrEmpty(path))
            {
                comboBox.SelectedIndex = 0;
                return;
            }

            // The comparison ignores case, so a bound path of "\\.\display2" selects the item
            // built for Index 2.
            foreach (LocalizedDisplay display in comboBox.Items)
            {
                if (string.Equals(display.DisplayPath, path, StringComparison.OrdinalIgnoreCase))
                {
                    comboBox.SelectedItem = display;
                    return;
                }
            }

            // An unmatched path falls back to the first item rather than keeping the previous
            // selection.
            comboBox.SelectedIndex = 0;
        }


        /// <summary>
        /// Rebuilds the list from ItemsSource, then reapplies the selection from the bound
        /// properties.
        /// </summary>
        private void UpdateComboBoxItems()
        {
            if (!IsInitialized)
                return;
            
            if (inEdit)
                return;

            comboBox.Items.Clear();

            if (this.ItemsSource != null)
            {
                foreach (Display display in this.ItemsSource)
                {
                    // Index 0 stands for the span over all displays; inserting at position 0 keeps
                    // that entry first wherever it appears in the source.
                    if (display.Index == 0)
                    {
                        comboBox.Items.Insert(0, new LocalizedDisplay
                        {
                            DisplayName = Strings.ExpandOverAllDisplays,
                            IsMultiMonitor = true,
                            DisplayPath = String.Empty
                        });
                        continue;
                    }

                    // The path is built from the index, e.g. Index 2 gives "\\.\DISPLAY2", the
                    // form UpdateComboBoxValue matches against.
                    var localizedDisplay = new LocalizedDisplay 
                    {
                        DisplayName = display.DisplayName,
                        IsMultiMonitor = false,
                        DisplayPath = string.Format("\\\\.\\DISPLAY{0}", display.Index)
                    };
                    comboBox.Items.Add(localizedDisplay);
                }
                UpdateComboBoxValue();
            }
        }
        /// <summary>
        /// Item type held by the combo box; DisplayPath is empty for the all-displays entry.
        /// </summary>
        public class LocalizedDisplay
        {
            public string DisplayName { get; set; }
            public bool IsMultiMonitor { get; set; }
            public string DisplayPath { get; set; }
        }

        /// <summary>
        /// Writes the chosen item back to the bound properties; a null selection, as happens while
        /// the items are cleared, is ignored.
        /// </summary>
        private void comboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (comboBox.SelectedItem == null)
                return;

            inEdit = true;

            LocalizedDisplay display = (LocalizedDisplay)comboBox.SelectedItem;

            // IsMultimonitor is set before the path, and both writes fire callbacks that return
            // early because inEdit is true.
            IsMultimonitor = display.IsMultiMonitor;
            if (IsMultimonitor)
                DisplayScreenDevicePath = string.Empty;
            else
                DisplayScreenDevicePath = display.DisplayPath;
            
            inEdit = false;
        }
    }
}
