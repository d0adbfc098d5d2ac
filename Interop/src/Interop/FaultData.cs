/*
 * Holds three strings that describe a fault: the offset, the faulting module's name and that
 * module's version. Each property stores and returns its backing field with no parsing or checks.
 */
namespace Interop
{
    public class FaultData
    {
        private string _strFaultOffset;
        private string _strFaultingModuleName;
        private string _strFaultingModuleVersion;

        public string m_strFaultOffset
        {
            get { return _strFaultOffset; }
            set { _strFaultOffset = value; }
        }
        public string m_strFaultingModuleName
        {
            get { return _strFaultingModuleName; }
            set { _strFaultingModuleName = value; }
        }
        public string m_strFaultingModuleVersion
        {
            get { return _strFaultingModuleVersion; }
            set { _strFaultingModuleVersion = value; }
        }
    }
}
