/*
 * Copies a managed string into unmanaged UTF-16 memory and frees that memory on dispose.
 */
using System;
using System.Runtime.InteropServices;

namespace msclr.interop
{
    internal class UnicodeStringMarshaler : context_node_base, IDisposable
    {
        private IntPtr _ip;

        /// <summary>
        /// The buffer's address is written through _to_object and stays valid until Release. A null
        /// string gives IntPtr.Zero, so the caller receives a null pointer and Release skips the
        /// free.
        /// </summary>
        public unsafe UnicodeStringMarshaler(char** _to_object, string _from_object)
        {
            _ip = Marshal.StringToHGlobalUni(_from_object);
            *_to_object = (char*)_ip.ToPointer();
        }

        private void FinalRelease()
        {
            Release();
        }

        private void Release()
        {
            // A zero handle is skipped, and the handle is reset after freeing, so releasing
            // twice frees it once.
            if (_ip != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(_ip);
                _ip = IntPtr.Zero;
            }
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            Release();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
