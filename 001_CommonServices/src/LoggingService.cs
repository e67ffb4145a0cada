namespace CommonServices {
    using A;
    using Contracts;
    using System;
    using System.IO;
    
    
    /// <summary>
    ///    <para> Logging service.</para>
    /// </summary>
    public abstract class LoggingService : ILoggingService {
        
        /// <summary>
        /// Serializes writes so concurrent callers do not interleave in the shared log stream.
        /// </summary>
        protected readonly object SyncLock = new object();
        
        /// <summary>
        ///    <para> Initializes a new instance of the LoggingService class.</para>
        /// </summary>
        protected LoggingService() {
        }
        /// <summary>
        ///    <para> Gets the error log stream.</para>
        /// </summary>
        /// <returns>
        ///    <para> Error log stream.</para>
        /// </returns>
        public abstract Stream GetErrorLogStream();

        /// <summary>
        ///    <para> Debugs the.</para>
        /// </summary>
        /// <param name="text">  Text.</param>
        public virtual void Debug(string text) {
            this.LogInternal(LogLevel.Debug, text);
        }
        
        /// <summary>
        ///    <para> Errors the.</para>
        /// </summary>
        /// <param name="text">  Text.</param>
        /// <param name="exception">  Exception.</param>
        public virtual void Error(string text, Exception exception = null) {
            // When an exception is given, its text is appended after the message; otherwise the
            // message is logged alone.
            string local = ((exception != null) 
                        ? string.Concat(text, TH.F(728), exception) : text);
            this.LogInternal(LogLevel.Error, local);
        }
        
        /// <summary>
        ///    <para> Infoes the.</para>
        /// </summary>
        /// <param name="text">  Text.</param>
        public virtual void Info(string text) {
            this.LogInternal(LogLevel.Info, text);
        }
        
        /// <summary>
        ///    <para> Warns the.</para>
        /// </summary>
        /// <param name="text">  Text.</param>
        public virtual void Warn(string text) {
            this.LogInternal(LogLevel.Warn, text);
        }
        
        /// <summary>
        /// Only Warn and Error are written. Verbose, Debug and Info are dropped before any
        /// formatting or I/O.
        /// </summary>
        protected virtual void LogInternal(LogLevel level, string text) {
            string message;
            Stream stream;
            if ((level < LogLevel.Warn)) {
                return;
            }
            try {
                // Formatting and writing both happen under the lock, so messages reach the log in
                // the order they were formatted.
                lock (this.SyncLock) {
                    message = string.Format(TH.F(733), DateTime.Now, level, text);
                    if ((level >= LogLevel.Warn)) {
                        // A new stream is opened and disposed for every message. A null stream
                        // skips writing.
                        using (stream = this.GetErrorLogStream()) {
                            if ((stream != null)) {
                                // The rolling handler is given a size of 32000 and a fresh stream
                                // on every write.
                                new RollingLogHandler(stream, 32000).WriteLine(message);
                            }
                        }
                    }
                }
            }
            catch {
            }
        }
        /// <summary>
        ///    <para> Log levels.</para>
        /// </summary>
        protected enum LogLevel {
            
            /// <summary>
            ///    <para> Verbose option.</para>
            /// </summary>
            Verbose = 0,
            
            /// <summary>
            ///    <para> Debug option.</para>
            /// </summary>
            Debug = 1,
            
            /// <summary>
            ///    <para> Info option.</para>
            /// </summary>
            Info = 2,
            
            /// <summary>
            ///    <para> Warn option.</para>
            /// </summary>
            Warn = 3,
            
            /// <summary>
            ///    <para> Errors option.</para>
            /// </summary>
            Error = 4,
        }
    }
}
