/*
 * A list of DisplayData whose dump writes each display's debug line in list order. An empty list
 * writes nothing.
 */
using System.Reflection;
using System.Collections.Generic;
using System.Windows;

namespace Interop
{
    [DefaultMemberAttribute("Item")]
    public class DisplayDataList : List<DisplayData>
    {
        public void dump()
        {
            foreach (DisplayData dd in this)
            {
                dd.dump();
            }
        }
    }
}
