/*
 * Pairs a monitor-grid ID with its name. Both properties store and return their fields without
 * checks.
 */
using System.Windows;

namespace Interop
{
    public class MonGridData
    {
        private uint _monGridID;
        private string _monGridName;

        public uint MonGridID
        {
            set { _monGridID = value; }
            get { return _monGridID; }
        }
        public string MonGridName
        {
            set { _monGridName = value; }
            get { return _monGridName; }
        }
    }
}
