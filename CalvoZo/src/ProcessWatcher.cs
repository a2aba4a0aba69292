namespace CalvoZo
{
    using System;
    using System.Diagnostics;
    using System.Threading;

    /// <summary>
    /// Provides functionality allowing users to be notified when a process becomes idle.
    /// </summary>
    public sealed class ProcessWatcher
        : IDisposable
    {
        #region Fields

        /// <summary>
        /// The internal PerformanceCounter instance used to track the CPU usage of the process
        /// specified in the constructor.
        /// </summary>
        private PerformanceCounter CpuUsageCounter;

        /// <summary>
        /// A lock preventing threaded access to the resources of the current instance, and providing
        /// thread synchronization.
        /// </summary>
        private object LockObject = new object();

        /// <summary>
        /// The idle timeout before the process is terminated by the ProcessWatcher instance, in 
        /// milliseconds.
        /// </summary>
        private int m_IdleTimeout;

        /// <summary>
        /// The process ID being watched by this instance.
        /// </summary>
        private int m_ProcessId;

        #endregion

        #region Initializer and Finalizer

        /// <summary>
        /// Initializes a new instance of the ProcessWatcher class with the specified process name.
        /// </summary>
        /// <param name="processName">The name of the process to watch.</param>
        public ProcessWatcher(string processName)
            // This process could have multiple instances; just get the first one
            : this(Process.GetProcessesByName(processName)[0].Id)
        {
        }

        /// <summary>
        /// Initializes a new instance of the ProcessWatcher class with the specified process ID.
        /// </summary>
        /// <param name="processId">The ID of the process to watch.</param>
        public ProcessWatcher(int processId)
        {
            // Mono names the counter instance "<id>/<name>"; Windows names it by process name, so
            // there, with several processes of the same name, it may track another one.
            string instanceName = Process.GetProcessById(processId).ProcessName;
            foreach (string name in new PerformanceCounterCategory("Process").GetInstanceNames())
                if (name.StartsWith(processId + "/"))
                    instanceName = name;
            this.CpuUsageCounter = new PerformanceCounter("Process", "% Processor Time", instanceName);
            this.m_ProcessId = processId;
        }

        /// <summary>
        /// Gets rid of unmanaged resources on finalization of the current instance.
        /// </summary>
        ~ProcessWatcher()
        {
            // This also runs when the constructor threw before the counter was assigned, in which
            // case there is no counter to dispose.
            CpuUsageCounter?.Dispose();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the process ID currently being watched by this instance.
        /// </summary>
        public int ProcessId
        {
            get
            {
                lock (LockObject)
                {
                    return this.m_ProcessId;
                }
            }
        }

        /// <summary>
        /// Gets or sets the timeout, in milliseconds, before killing the idle process.
        /// </summary>
        public int IdleTimeout
        {
            get
            {
                lock (LockObject)
                {
                    return this.m_IdleTimeout;
                }
            }
            set
            {
                lock (LockObject)
                {
                    this.m_IdleTimeout = value;
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the current CPU usage of the process being watched by this instance.
        /// </summary>
        /// <returns>The CPU usage, as a percentage.</returns>
        public float GetCpuUsage()
        {
            // The first NextValue call on a new counter returns 0, so a reading taken right after
            // construction looks idle.
            return this.CpuUsageCounter.NextValue();
        }

        /// <summary>
        /// Starts a background thread which kills the watched process once it has been idle for the specified time.
        /// </summary>
        /// <param name="idleTimeout">The length of time, in milliseconds, the process may be idle, after which point
        /// the process should be killed.</param>
        public void StartTimeoutCheck(int idleTimeout)
        {
            // The timeout is written without the lock the property uses, and a new thread starts
            // on every call.
            this.m_IdleTimeout = idleTimeout;

            Thread thread = new Thread(new ThreadStart(CheckIdleTimeout));
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Checks for timeout, and kills the associated process if it has timed out.
        /// </summary>
        private void CheckIdleTimeout()
        {
            DateTime start = DateTime.Now;
            Process proc = Process.GetProcessById(this.m_ProcessId);
            
            // The timeout is re-read on each pass, so changing IdleTimeout affects a check already
            // running; with a timeout of 0 or less the loop never runs and the process is killed
            // at once.
            while ((DateTime.Now - start).TotalMilliseconds < this.IdleTimeout)
            {
                if (proc.HasExited)
                {
                    return;
                }

                // If the process is using any CPU, update the start time to be the last time
                // it was using the CPU
                if (GetCpuUsage() > 0.0f)
                {
                    start = DateTime.Now;
                }

                // CPU is sampled about once a second, so idleness is only noticed at that
                // granularity.
                Thread.Sleep(1000);
            }

            // Abort the process after the timeout
            proc.Kill();
        }

        /// <summary>
        /// Disposes resources used by this instance.
        /// </summary>
        public void Dispose()
        {
            this.CpuUsageCounter.Dispose();
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
