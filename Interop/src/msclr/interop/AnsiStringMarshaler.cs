/*
 * Owns a native sbyte buffer that is freed through Module1.delete. Both dispose paths free the
 * buffer and set the pointer to null. Dispose() takes the disposing path and suppresses
 * finalization.
 */
using System;
using System.Runtime.InteropServices;

namespace msclr.interop
{
    internal class AnsiStringMarshaler : context_node_base, IDisposable
    {
        private unsafe sbyte* _ptr;

        private unsafe void ReleaseBuffer()
        {
            Module1.delete(_ptr);
            _ptr = null;
        }

        private unsafe void FinalizeBuffer()
        {
            Module1.delete(_ptr);
            _ptr = null;
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
                ReleaseBuffer();
            else
                FinalizeBuffer();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
