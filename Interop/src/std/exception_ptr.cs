/*
 * Mirrors a native exception pointer as a 16-byte sequential struct holding one long field. Copy
 * and destroy are forwarded to Module1.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace std
{
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    internal struct exception_ptr
    {
        private long _data;

        /// <summary>
        /// A null destination skips the copy. Destroy makes no such check.
        /// </summary>
        public static unsafe void CopyFrom(exception_ptr* _Left, exception_ptr* _Right)
        {
            if (_Left != null)
            {
                Module1.__ExceptionPtrCopy(_Left, _Right);
            }
        }

        public static unsafe void Destroy(exception_ptr* _Right)
        {
            Module1.__ExceptionPtrDestroy(_Right);
        }
    }
}
