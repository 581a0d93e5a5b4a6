/*
 * Models one detector channel's settings for binding. These are enable flags, six resistance
 * polarity flags and three voltage flags, plus top and bottom limits for Rc, R1 and R2, and three
 * alarm thresholds kept as text with a selectable unit. The flags can be set one at a time or
 * through the ResistanceConfig and VoltageConfig bytes, which are computed from the flags on every
 * read and split back into them on write. The constructor fills the unit lists. The alarm-text
 * setters and the unit-index setters work together so that, with the third unit selected, a
 * parseable alarm above 200 is cut to 200.
 */
using RATCommunication.Device;
using System.Collections.ObjectModel;

namespace DetectorManager.Model
{
    public class ChannelConfiguration : ObservableObject, IChannelConfiguration
    {

        /// <summary>
        /// A new channel starts as channel 1 with the three unit lists filled. Every flag is false
        /// except IsEnabled2, whose field starts true, and every limit is zero.
        /// </summary>
        public ChannelConfiguration()
        {
            ChannelNumber = 1;
            InitIntensity();
        }


        private string _deviceSerialNumber;
        /// <summary>
        /// Fills each list with the same three entries in the same order. The alarm setters and
        /// selected-index setters treat index 2, the third entry added here, as the unit in which
        /// alarms are capped at 200.
        /// </summary>
        private void InitIntensity()
        {
            IntesityAlarmR1 = new System.Collections.ObjectModel.ObservableCollection<string>();
            IntesityAlarmR1.Add("Ω");
            IntesityAlarmR1.Add("kΩ");
            IntesityAlarmR1.Add("MΩ");

            IntesityAlarmR2 = new System.Collections.ObjectModel.ObservableCollection<string>();
            IntesityAlarmR2.Add("Ω");
            IntesityAlarmR2.Add("kΩ");
            IntesityAlarmR2.Add("MΩ");

            IntesityAlarmRc = new System.Collections.ObjectModel.ObservableCollection<string>();
            IntesityAlarmRc.Add("Ω");
            IntesityAlarmRc.Add("kΩ");
            IntesityAlarmRc.Add("MΩ");
        }

        public string DeviceSerialNumber
        {
            get
            {
                return _deviceSerialNumber;
            }
            set
            {
                SetProperty(ref _deviceSerialNumber, value);
            }
        }

        /// <summary>
        /// IsEnabled2 starts true while IsEnabled starts false. Neither is part of the
        /// ResistanceConfig or VoltageConfig bytes.
        /// </summary>
        private bool _isEnabled2 = true;
        public bool IsEnabled2
        {
            get
            {
                return _isEnabled2;
            }
            set
            {
                SetProperty(ref _isEnabled2, value);
            }
        }

        private bool _isRcPositiveEnabled;
        public bool IsRcPositiveEnabled
        {
            get
            {
                return _isRcPositiveEnabled;
            }
            set
            {
                SetProperty(ref _isRcPositiveEnabled, value);
            }
        }

        private bool _isRcNegativeEnabled;
        public bool IsRcNegativeEnabled
        {
            get
            {
                return _isRcNegativeEnabled;
            }
            set
            {
                SetProperty(ref _isRcNegativeEnabled, value);
            }
        }

        private bool _isR1PositiveEnabled;
        public bool IsR1PositiveEnabled
        {
            get
            {
                return _isR1PositiveEnabled;
            }
            set
            {
                SetProperty(ref _isR1PositiveEnabled, value);
            }
        }

        private bool _isR1NegativeEnabled;
        public bool IsR1NegativeEnabled
        {
            get
            {
                return _isR1NegativeEnabled;
            }
            set
            {
                SetProperty(ref _isR1NegativeEnabled, value);
            }
        }

        private bool _isR2PositiveEnabled;
        public bool IsR2PositiveEnabled
        {
            get
            {
                return _isR2PositiveEnabled;
            }
            set
            {
                SetProperty(ref _isR2PositiveEnabled, value);
            }
        }

        private bool _isR2NegativeEnabled;
        public bool IsR2NegativeEnabled
        {
            get
            {
                return _isR2NegativeEnabled;
            }
            set
            {
                SetProperty(ref _isR2NegativeEnabled, value);
            }
        }

        private bool _isVcEnabled;
        public bool IsVcEnabled
        {
            get
            {
                return _isVcEnabled;
            }
            set
            {
                SetProperty(ref _isVcEnabled, value);
            }
        }

        private bool _isV1Enabled;
        public bool IsV1Enabled
        {
            get
            {
                return _isV1Enabled;
            }
            set
            {
                SetProperty(ref _isV1Enabled, value);
            }
        }

        private bool _isV2Enabled;
        public bool IsV2Enabled
        {
            get
            {
                return _isV2Enabled;
            }
            set
            {
                SetProperty(ref _isV2Enabled, value);
            }
        }

        /// <summary>
        /// Has no backing field, so it is rebuilt from the six flags on each read: Rc positive
        /// 0x01, Rc negative 0x02, R1 positive 0x04, R1 negative 0x08, R2 positive 0x10, R2
        /// negative 0x20. For example, Rc positive with R1 negative gives 0x01 | 0x08 = 0x09.
        /// </summary>
        public byte ResistanceConfig
        {
            get
            {
                return (byte)((IsRcPositiveEnabled ? 0x01 : 0) | (IsRcNegativeEnabled ? 0x02 : 0) | (IsR1PositiveEnabled ? 0x04 : 0) |
                              (IsR1NegativeEnabled ? 0x08 : 0) | (IsR2PositiveEnabled ? 0x10 : 0) | (IsR2NegativeEnabled ? 0x20 : 0));
            }
            // Splits the byte back through the flag properties, so each flag goes through its own
            // setter. Bits 0x40 and 0x80 have no flag and are dropped: setting 0xC9 and reading it
            // back gives 0x09.
            set
            {
                IsRcPositiveEnabled = ((value & 0x01) == 0x01);
                IsRcNegativeEnabled = ((value & 0x02) == 0x02);
                IsR1PositiveEnabled = ((value & 0x04) == 0x04);
                IsR1NegativeEnabled = ((value & 0x08) == 0x08);
                IsR2PositiveEnabled = ((value & 0x10) == 0x10);
                IsR2NegativeEnabled = ((value & 0x20) == 0x20);
            }
        }

        /// <summary>
        /// Packs the voltage flags the same way: Vc 0x01, V1 0x02, V2 0x04. With V1 and V2 on it
        /// reads 0x06, and on write any bit above 0x04 is ignored.
        /// </summary>
        public byte VoltageConfig
        {
            get
            {
                return (byte)((IsVcEnabled ? 0x01 : 0) | (IsV1Enabled ? 0x02 : 0) | (IsV2Enabled ? 0x04 : 0));
            }
            set
            {
                IsVcEnabled = ((value & 0x01) == 0x01);
                IsV1Enabled = ((value & 0x02) == 0x02);
                IsV2Enabled = ((value & 0x04) == 0x04);
            }
        }

        /// <summary>
        /// The six limits are stored as given. Nothing here checks that a bottom limit lies below
        /// its top limit, or relates the limits to the alarm strings.
        /// </summary>
        private float _bottomR1Limit;
        public float BottomR1Limit
        {
            get
            {
                return _bottomR1Limit;
            }
            set
            {
                SetProperty(ref _bottomR1Limit, value);
            }
        }

        private float _bottomR2Limit;
        public float BottomR2Limit
        {
            get
            {
                return _bottomR2Limit;
            }
            set
            {
                SetProperty(ref _bottomR2Limit, value);
            }
        }

        private float _bottomRcLimit;
        public float BottomRcLimit
        {
            get
            {
                return _bottomRcLimit;
            }
            set
            {
                SetProperty(ref _bottomRcLimit, value);
            }
        }

        private byte _channelNumber;
        public byte ChannelNumber
        {
            get
            {
                return _channelNumber;
            }
            set
            {
                SetProperty(ref _channelNumber, value);
            }
        }

        private bool _isEnabled;
        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                SetProperty(ref _isEnabled, value);
            }
        }

        private float _topR1Limit;
        public float TopR1Limit
        {
            get
            {
                return _topR1Limit;
            }
            set
            {
                SetProperty(ref _topR1Limit, value);
            }
        }

        private float _topR2Limit;
        public float TopR2Limit
        {
            get
            {
                return _topR2Limit;
            }
            set
            {
                SetProperty(ref _topR2Limit, value);
            }
        }

        private float _topRcLimit;
        public float TopRcLimit
        {
            get
            {
                return _topRcLimit;
            }
            set
            {
                SetProperty(ref _topRcLimit, value);
            }
        }

        /// <summary>
        /// The Temporary strings are plain stored text. Unlike AlarmR1, AlarmR2 and AlarmRc they
        /// are never parsed or capped.
        /// </summary>
        private string _alarmR1Temporary;
        private string _alarmR2Temporary;
        private string _alarmRcTemporary;
        public string AlarmR1Temporary
        {
            get
            {
                return _alarmR1Temporary;
            }
            set
            {
                SetProperty(ref _alarmR1Temporary, value);
            }
        }

        public string AlarmR2Temporary
        {
            get
            {
                return _alarmR2Temporary;
            }
            set
            {
                SetProperty(ref _alarmR2Temporary, value);
            }
        }

        public string AlarmRcTemporary
        {
            get
            {
                return _alarmRcTemporary;
            }
            set
            {
                SetProperty(ref _alarmRcTemporary, value);
            }
        }

        /// <summary>
        /// AlarmR1, AlarmR2 and AlarmRc hold the alarm value as text, read in the unit chosen by
        /// the matching selected-index property.
        /// </summary>
        private string _alarmR1;
        public string AlarmR1
        {
            get
            {
                return _alarmR1;
            }
            set
            {
                
                // Only when the third unit is selected is the text parsed, so in that unit it must
                // be something float.Parse accepts. A value above 200 is then stored as "200":
                // "350" becomes "200", while "150" is kept. With any other unit the text is stored
                // without a check.
                if (_intesityAlarmR1SelectedIndex == 2 && float.Parse(value) > 200) { 
                    value = "200";
                }
                SetProperty(ref _alarmR1, value);
            }
        }

        private string _alarmR2;
        public string AlarmR2
        {
            get
            {
                return _alarmR2;
            }
            set
            {
                // Same cap as AlarmR1, keyed on the R2 unit index.
                if (_intesityAlarmR2SelectedIndex == 2 && float.Parse(value) > 200)
                {
                    value = "200";
                }
                SetProperty(ref _alarmR2, value);
            }
        }

        private string _alarmRc;
        public string AlarmRc
        {
            get
            {
                return _alarmRc;
            }
            set
            {
                // Same cap as AlarmR1, keyed on the Rc unit index.
                if (_intesityAlarmRcSelectedIndex == 2 && float.Parse(value) > 200)
                {
                    value = "200";
                }
                SetProperty(ref _alarmRc, value);
            }
        }

        /// <summary>
        /// The unit lists are replaced by a plain assignment without change notification.
        /// InitIntensity fills them once, from the constructor.
        /// </summary>
        private ObservableCollection<string> _intesityAlarmR1;
        public ObservableCollection<string> IntesityAlarmR1{ 
            get {
                return _intesityAlarmR1;
            }
            set {
                _intesityAlarmR1 = value;
            }
        }

        private ObservableCollection<string> _intesityAlarmR2;
        public ObservableCollection<string> IntesityAlarmR2
        {
            get
            {
                return _intesityAlarmR2;
            }
            set
            {
                _intesityAlarmR2 = value;
            }
        }

        private ObservableCollection<string> _intesityAlarmRc;
        public ObservableCollection<string> IntesityAlarmRc
        {
            get
            {
                return _intesityAlarmRc;
            }
            set
            {
                _intesityAlarmRc = value;
            }
        }

        private int _intesityAlarmR1SelectedIndex;
        public int IntesityAlarmR1SelectedIndex
        {
            get
            {
                return _intesityAlarmR1SelectedIndex;
            }
            set
            {
                float alarmValue;
                // The cap runs before the new index is stored. Switching to index 2 while AlarmR1
                // holds "500" sets it to "200", and "200" passes AlarmR1's own check whatever the
                // old index is. TryParse lets a null or non-numeric value pass unchanged instead
                // of throwing.
                if (value == 2 && float.TryParse(AlarmR1, out alarmValue) && alarmValue > 200)
                {
                    AlarmR1 = "200";
                }
                SetProperty(ref _intesityAlarmR1SelectedIndex, value);
            }
        }

        private int _intesityAlarmR2SelectedIndex;
        public int IntesityAlarmR2SelectedIndex
        {
            get
            {
                return _intesityAlarmR2SelectedIndex;
            }
            set
            {
                float alarmValue;
                // Same order as for R1: cap the existing R2 text first, then store the index.
                if (value == 2 && float.TryParse(AlarmR2, out alarmValue) && alarmValue > 200)
                {
                    AlarmR2 = "200";
                }
                SetProperty(ref _intesityAlarmR2SelectedIndex, value);
            }
        }

        private int _intesityAlarmRcSelectedIndex;
        public int IntesityAlarmRcSelectedIndex
        {
            get
            {
                return _intesityAlarmRcSelectedIndex;
            }
            set
            {
                float alarmValue;
                // Same order as for R1: cap the existing Rc text first, then store the index.
                if (value == 2 && float.TryParse(AlarmRc, out alarmValue) && alarmValue > 200)
                {
                    AlarmRc = "200";
                }
                SetProperty(ref _intesityAlarmRcSelectedIndex, value);
            }
        }



    }
}
