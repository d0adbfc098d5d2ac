/*
 * Provides the exception types used when a mixed native module fails to load, plus a process-wide
 * stack of cleanup callbacks. ModuleUninitializer builds one shared instance in its static
 * constructor, and that instance hooks the current AppDomain's DomainUnload and ProcessExit
 * events. Code that needs teardown pushes an EventHandler through AddHandler. When either event
 * fires, every stored handler is invoked under the same lock that guards pushes.
 * ModuleLoadExceptionHandlerException pairs a primary failure (InnerException) with a second
 * failure raised while handling it, keeps both through serialization, and prints both from
 * ToString.
 */
namespace CppModuleRuntime
{
    using System;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Runtime.Serialization;
    using System.Threading;
    
    
    [Serializable()]
    internal class Exception : System.Exception {
        
        protected Exception(SerializationInfo info, StreamingContext context)
            : base(info, context) {
        }
        
        public Exception(string message, System.Exception innerException)
            : base(message, innerException) {
        }
        
        public Exception(string message)
            : base(message) {
        }
    }
    
    [Serializable()]
    internal class ModuleLoadException : System.Exception {
        
        public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";
        
        protected ModuleLoadException(SerializationInfo info, StreamingContext context)
            : base(info, context) {
        }
        
        public ModuleLoadException(string message, System.Exception innerException)
            : base(message, innerException) {
        }
        
        public ModuleLoadException(string message)
            : base(message) {
        }
    }
    
    [Serializable()]
    internal class ModuleLoadExceptionHandlerException : ModuleLoadException {
        
        /// <summary>
        /// Arguments are {0} the runtime type, {1} the message, {2} the primary (inner) exception
        /// text and {3} the nested exception text; start and end markers wrap each trace so both
        /// stay readable in one string.
        /// </summary>
        private const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n"
            + "--- End of primary exception ---\n\n--- Start of nested exception ---\n"
            + "{3}\n--- End of nested exception ---\n";
        
        private System.Exception _nestedException;
        
        protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context)
            : base(info, context) {
            // Reads the same key that GetObjectData writes; SerializationInfo.GetValue throws
            // SerializationException if the key is absent, so the two names must stay identical.
            NestedException = (System.Exception)info.GetValue("NestedException", typeof(System.Exception));
        }
        
        public ModuleLoadExceptionHandlerException(string message, System.Exception innerException, System.Exception nestedException)
            : base(message, innerException) {
            NestedException = nestedException;
        }
        
        public System.Exception NestedException {
            get {
                return _nestedException;
            }
            set {
                _nestedException = value;
            }
        }
        
        public override string ToString() {
            // A missing inner or nested exception prints as an empty section between its markers
            // instead of failing.
            string strInnerException = InnerException == null ? string.Empty : InnerException.ToString();
            string strNestedException = NestedException == null ? string.Empty : NestedException.ToString();
            return string.Format(formatString, GetType(), Message == null ? string.Empty : Message,
                strInnerException, strNestedException);
        }
        
        [System.Security.SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context) {
            base.GetObjectData(info, context);
            // The declared type System.Exception matches the type passed to GetValue in the
            // deserialization constructor.
            info.AddValue("NestedException", NestedException, typeof(System.Exception));
        }
    }
    
    /// <summary>
    /// The Stack base class is the handler store; enumerating a Stack goes from top to bottom, so
    /// handlers run newest first.
    /// </summary>
    internal class ModuleUninitializer : Stack {
        
        /// <summary>
        /// Guards both pushes and the unload walk; the static constructor assigns it before the
        /// singleton is built, so it exists before any AddHandler call.
        /// </summary>
        private static object _lock;
        
        internal static ModuleUninitializer _ModuleUninitializer;
        
        [System.Security.SecuritySafeCritical]
        internal void AddHandler(EventHandler handler) {
            bool lockTaken = false;
            // Using the ref lockTaken overload of Monitor.Enter inside the try means Exit runs
            // only if the lock was really acquired, even when an exception interrupts Enter.
            RuntimeHelpers.PrepareConstrainedRegions();
            try {
                Monitor.Enter(_lock, ref lockTaken);
                // Prepares the delegate for use in a constrained execution region, so calling it
                // during unload needs no preparation at that point.
                RuntimeHelpers.PrepareDelegate(handler);
                Push(handler);
            }
            finally {
                if (lockTaken) {
                    Monitor.Exit(_lock);
                }
            }
        }
        
        [System.Security.SecurityCritical]
        static ModuleUninitializer() {
            _lock = new object();
            _ModuleUninitializer = new ModuleUninitializer();
        }
        
        [System.Security.SecuritySafeCritical]
        private ModuleUninitializer() {
            // One delegate serves both domain unload and process exit, so cleanup runs on
            // whichever of these events arrives.
            EventHandler singletonUnloadHandler = new EventHandler(SingletonDomainUnload);
            AppDomain.CurrentDomain.DomainUnload += singletonUnloadHandler;
            AppDomain.CurrentDomain.ProcessExit += singletonUnloadHandler;
        }
        
        [System.Runtime.ConstrainedExecution.PrePrepareMethod]
        [System.Security.SecurityCritical]
        private void SingletonDomainUnload(object source, EventArgs arguments) {
            bool lockTaken = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try {
                Monitor.Enter(_lock, ref lockTaken);
                // Handlers run in reverse order of registration; a handler that throws stops the
                // rest, and the finally block still releases the lock.
                foreach (EventHandler callbackFnPtr in this) {
                    callbackFnPtr(source, arguments);
                }
            }
            finally {
                if (lockTaken) {
                    Monitor.Exit(_lock);
                }
            }
        }
    }
    
    /// <summary>
    /// Has no message constructor, so the parameterless constructor leaves the base
    /// System.Exception default message in place.
    /// </summary>
    [Serializable()]
    internal class OpenMPWithMultipleAppdomainsException : System.Exception {
        
        protected OpenMPWithMultipleAppdomainsException(SerializationInfo info, StreamingContext context)
            : base(info, context) {
        }
        
        public OpenMPWithMultipleAppdomainsException() {
        }
    }
}
