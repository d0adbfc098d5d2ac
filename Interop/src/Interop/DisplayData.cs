/*
 * Plain data holders for one display: its grid ID, names, full and work-area bounds as WPF Rect
 * values, and a list of named grid rectangles. dump writes a single debug line for each display.
 */
using System.Collections.Generic;
using System.Windows;
using System.Diagnostics;

namespace Interop
{
    public class GridData
    {
        /// <summary>
        /// This is a public field, not a property, so the members of the Rect struct can be set in
        /// place here.
        /// </summary>
        public Rect m_Rect;

        private string _strName;

        public string m_strName
        {
            get { return _strName; }
            set { _strName = value; }
        }
    }

    public class DisplayData
    {
        private uint _dwMonGridID;
        private string _strMonitorName;
        private Rect _rect;
        private Rect _workAreaRect;
        private List<GridData> _gridData;

        public uint m_dwMonGridID
        {
            get { return _dwMonGridID; }
            set { _dwMonGridID = value; }
        }
        public string m_strMonitorName
        {
            get { return _strMonitorName; }
            set { _strMonitorName = value; }
        }
        public string m_strShortMonName;
        /// <summary>
        /// Rect is a struct, so the getter returns a copy. Change bounds by assigning a whole Rect.
        /// </summary>
        public Rect m_Rect
        {
            get { return _rect; }
            set { _rect = value; }
        }
        public Rect m_WorkAreaRect
        {
            get { return _workAreaRect; }
            set { _workAreaRect = value; }
        }
        public List<GridData> m_GridData
        {
            get { return _gridData; }
            set { _gridData = value; }
        }

        /// <summary>
        /// Writes one tab-indented debug line. The value labeled dispOrd is m_strShortMonName; the
        /// grid ID and grid list are not printed.
        /// </summary>
        public void dump()
        {
            Debug.WriteLine("\tname({0}) rect({1}) workR({2}) dispOrd({3})",
                m_strMonitorName, m_Rect.ToString(), m_WorkAreaRect.ToString(), m_strShortMonName);
        }
    }
}
